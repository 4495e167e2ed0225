/*
 * Computes and shows the skill points earned when a stage is cleared. OnShown counts survivors per
 * role and adds the stage number times 10 plus each role's count times its score. It logs the win
 * before any doubling, doubles the total if the reward video was watched, and keeps it in
 * skillPoint. OnNextStageButtonClick then credits that value to the player and the stage and
 * advances the event flow.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ResultPanelController : UIPanelController
{
    public Text ResultText;
    private int skillPoint;

    protected override void OnShown()
    {
        AdMobManager.Singleton.ShowBanner();

        var alives = StageController.Singleton.Alives;
        var result = new Dictionary<RoleType, int>();

        foreach (var a in alives)
        {
            if (result.ContainsKey(a.RoleType))
            {
                result[a.RoleType]++;
            }
            else
            {
                result.Add(a.RoleType, 1);
            }
        }

        // Example: at stage 3, two survivors of a role scoring 5 give 30 + 10 = 40, or 80 if
        // rewarded.
        var score = StageController.Singleton.CurrentStage.Number * 10;
        
        ResultText.text = "ステージボーナス= +" + score + Environment.NewLine;
        int num;

        foreach (var type in result.Keys)
        {
            num = result[type] * type.Score;
            ResultText.text += type.Name.PadRight(4, '　') + "生存 " + result[type] + "名 = +" + num + Environment.NewLine;
            score += num;
        }

        SaveManager.SendWinLog(StageSaveData.CurrentPlayer, StageController.Singleton.CurrentStage, score);

        if (StageSaveData.Instance.IsRewarded)
        {
            ResultText.text += "霊撃　　×2" + Environment.NewLine;
            score *= 2;
        }

        ResultText.text += Environment.NewLine + "合計 Skill Point : " + score;

        skillPoint = score;

        var totalPoint = StageSaveData.CurrentPlayer.SkillPoint + skillPoint;
        ResultText.text += Environment.NewLine + "累計 Skill Point : " + totalPoint;
    }

    public void OnNextStageButtonClick()
    {
        // Uses the value stored by OnShown, so the panel must have been shown first.
        StageSaveData.CurrentPlayer.ClearStage(skillPoint);
        StageController.Singleton.CurrentStage.Clear(skillPoint);
        LoadController.MoveToNext();
    }
}
