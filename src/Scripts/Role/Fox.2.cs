using UnityEngine;

public class Fox : Citizen
{
    //妖狐.
    internal override string NameInShort { get { return "狐"; } }

    public override RoleType GetRoleType()
    {
        return RoleType.Fox;
    }

    public override bool Seen(Character seer)
    {
        StageController.AddHistory(Self.NameWithRole + "は占い師に占われましたが、村人の振りをしました。");
        return false;
    }

    public override bool Bitten(Character wolf)
    {
        StageController.AddHistory(Self.NameWithRole + "は人狼の襲撃を受けましたが、村人の振りをしました。");
        return false;
    }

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


    //7 人狼判定を受けた時に発火する特殊能力 - 狐
    //現在実装してるのは狐だけだけど将来有望だぜ的な。
    public override void Init()
    {
        if (Self.IsFoxFired)
        {
            StageController.AddHistory(Self.NameWithRole + "に宿った狐火が発火して突如として燃え上がりました。");
            StageController.Singleton.Kill(Self);
        }
    }

    public static bool HasRole(Character character)
    {
        return character.Role is Fox;
    }
}
