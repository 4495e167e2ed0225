/*
 * Fox reactions: a knight's guard only logs the fox pretending to be a villager, punishment kills
 * the fox outright, and Init kills it with a log entry when it already carries fox fire.
 */
using UnityEngine;

public partial class Fox
{
    //狐耐性妖狐
    public override void Defended(Character knight)
    {
        StageController.AddHistory(Self.NameWithRole + "は騎士の守護を受けましたが、村人の振りをしました。");
    }

    //御霊憑き妖狐
    public override void Punished()
    {
        StageController.Singleton.Kill(Self);
    }


    //人狼判定を受けた時に発火する特殊能力 - 狐
    //現在実装してるのは狐だけだけど将来有望だぜ的な。
    public override void Init()
    {
        if (Self.IsFoxFired)
        {
            StageController.AddHistory(Self.NameWithRole + "に宿った狐火が発火して突如として燃え上がりました。");
            StageController.Singleton.Kill(Self);
        }
    }
}
