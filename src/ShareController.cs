/*
 * Runs the end-of-stage results screen. Start records the run's total score as a high score on the
 * current hamlet and on the player, and fills the two labels. When the hamlet had no positive high
 * score before this run, CheckNextUnlockEvent decides what follows and stores it in NextEventId,
 * which OnBackButtonClick reads to choose between the normal next scene and a special event. The
 * other button handlers send a log entry, then open a share sheet or a store page.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ShareController : MonoBehaviour
{
    public Text ScoreText;
    public Text InfoText;
    private string NextEventId;

    void Start()
    {
        var hamlet = StageSaveData.CurrentHamlet;
                var player = StageSaveData.CurrentPlayer;
        var score = StageSaveData.Instance.TotalScore;

        //村とプレイヤー、どっちも更新しゃっ
        var before = hamlet.GetHiScore();
        // The label shows the value returned by this hamlet-only call; the second call is also
        // given the player's data.
        var high = hamlet.UpdateHiScore(score);
        hamlet.UpdateHiScore(score, player.Data);

        var scoreText = "ハイスコア：　" + high + Environment.NewLine;
        scoreText += "今回のスコア：" + score;
        ScoreText.text = scoreText;

        var infoText = "ステージ：　" + hamlet.Name + Environment.NewLine;
        infoText += "プレイヤー：" + StageSaveData.CurrentPlayer.Data.Name;
        InfoText.text = infoText;

        // before is read ahead of the update, so for example a stored 0 followed by a score of
        // 1200 still triggers the unlock check.
        if (before <= 0)
        {
            CheckNextUnlockEvent();
        }
    }

    private void CheckNextUnlockEvent()
    {
        // Find returns null when no flow matches, so the current EventId must be in this hamlet's
        // flow list.
        var eventFlow = StageSaveData.CurrentHamlet.GetEventFlows()
                                     .Find(
                                         e =>
                                         e.Id == StageSaveData.Instance.EventId);

        // An explicit unlock name wins: the tutorial's stClear flow leads to "tutorialClear"
        // without checking other hamlets.
        if (!string.IsNullOrEmpty(eventFlow.UnlockEventName))
        {
            NextEventId = eventFlow.UnlockEventName;
            return;
        }

        var lt = new List<string>();
        foreach (var h in StageSaveData.CurrentHamlet.PostConditionHamlets)
        {
            if (h.IsOpened())
            {
                // One comma-separated line per newly opened hamlet, carrying its sprite name and
                // display name, for the talk scene to read.
                var msg = ","
                       + h.GmSprite.name
                       + ",,"
                       + "新しく「" + h.Name + "」が追加されました。,Common/Back";
                lt.Add(msg);
            }
        }

        if (lt.Count == 0)
        {
            // eventFlow is the object held in the hamlet's list, so clearing NextId changes that
            // list itself, and NextEventId stays empty.
            eventFlow.NextId = null;
        }
        else
        {
            TalkController.CustomMessages = lt.ToArray();
            NextEventId = "unlock";
        }
    }

    public void OnBackButtonClick()
    {
        // Empty unless CheckNextUnlockEvent ran from Start and set a value.
        if (string.IsNullOrEmpty(NextEventId))
        {
            LoadController.MoveToNext();
        }
        else
        {
            LoadController.MoveToSpecialEvent(NextEventId);
        }
    }

    public void OnShareButtonClick()
    {
        var hamletName = StageSaveData.CurrentHamlet.Name;
        SaveManager.SendLog("ShareWithSns", null); 
        SocialConnector.SocialConnector.Share(hamletName+ "クリア！ #東方人狼噺 ",
                                              "https://play.google.com/store/apps/details?id=com.GardeVo.TohoJinro");
    }

    public void OnOthersButtonClick()
    {
        SaveManager.SendLog("GoToOtherGames", null); 
        var url = "market://search?q=pub:valtenor";
        Application.OpenURL(url);
    }

    public void OnReviewButtonClick()
    {
        SaveManager.SendLog("ReviewOnStore", null); 
        var url = "market://details?id=com.GardeVo.TohoJinro";
        Application.OpenURL(url);
    }

}
