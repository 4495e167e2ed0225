/*
 * Runs the loading scene that sits between events. Static methods called from other scenes set
 * StageSaveData.Instance.EventId, and sometimes the reward-ad flag, and then load the "Load"
 * scene. When that scene starts, Start resolves the saved id into an EventFlow, and the Loading
 * coroutine either returns to "Menu" or fades into the flow's scene. If the reward-ad flag is set,
 * the coroutine stops on the reward panel instead, and ShowRewardVideo, RewardOk or RewardNg, and
 * OnMoveToNext carry the player onward. The static isLoading flag blocks a second transition until
 * the next Load scene's Start clears it.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System;

public class LoadController : MonoBehaviour
{
    /// <summary>
    /// Static, so it survives scene reloads. ShowTips builds it once, and MoveToSpecialEvent sets
    /// it to null so it is rebuilt with the hamlet tips unlocked since then.
    /// </summary>
    private static List<string> TIPS;
    /// <summary>
    /// BackToTitle stores this id. GetNextScene then clears the in-memory stage data but, unlike a
    /// null id, keeps the saved file.
    /// </summary>
    private const string Title = "_TITLE";
    /// <summary>
    /// Set by MoveToNext and MoveToSpecialEvent so that repeated calls during the fade do nothing.
    /// Start of the next Load scene resets it.
    /// </summary>
    private static bool isLoading = false;

    public Image TipsPanel;
    public Text TipsDescription;

    public Image RewardPanel;
    public Text RewardText;
    public GameObject RewardBeforeButtons;
    public Button RewardAfterButtons;

    private EventFlow CurrentEventFlow;

    private void Start()
    {
        LoadController.isLoading = false;
        RewardPanel.Disable();
        RewardAfterButtons.Disable();
        TipsPanel.Disable();

        var nextEventId = StageSaveData.Instance.EventId;
        GetNextScene(nextEventId);
        StartCoroutine(Loading());
    }

    /// <summary>
    /// A null id deletes the save and clears state, Title only clears state, and any other id is
    /// looked up among the current hamlet's flows. If no flow matches, Find yields null and Loading
    /// falls back to the Menu.
    /// </summary>
    private void GetNextScene(string eventId)
    {
        if (eventId == null)
        {
            SaveManager.Delete<StageSaveData>();
            StageSaveData.Clear();
            CurrentEventFlow = null;
        }
        else if (eventId == Title)
        {

            StageSaveData.Clear();
            CurrentEventFlow = null;
        }
        else
        {
            CurrentEventFlow = StageSaveData.CurrentHamlet.GetEventFlows().Find(e => e.Id == eventId);
            // This event requires the current hamlet to be a TutorialHamlet, because of the cast.
            if (eventId == "tutorial10Before")
                ((TutorialHamlet)StageSaveData.CurrentHamlet).InitSkillTutorial();

            // Persists the EventId just reached, so a restart resumes at this event.
            StageSaveData.Save();
        }
    }

    private IEnumerator Loading()
    {
        // Every path stops the current BGM, waits 1.2 s, then changes the audio and fades over 0.5
        // s.
        if (CurrentEventFlow == null)
        {
            SystemController.Singleton.StopAudio("Menu");
            yield return new WaitForSeconds(1.2f);
            SystemController.Singleton.ChangeAudio("Menu");
            FadeManager.Instance.LoadScene("Menu", 0.5f);
        }
        else
        {
            SystemController.Singleton.StopAudio(CurrentEventFlow.GetBgmName());
            // The flag is cleared at once so a reload does not prompt again. This branch ends with
            // the panel open and leaves the scene change to OnMoveToNext.
            if (StageSaveData.Instance.RewardAdFlag)
            {
                StageSaveData.Instance.RewardAdFlag = false;
                AdMobManager.Singleton.InitRewardVideo();

                yield return new WaitForSeconds(1.2f);
                RewardPanel.Enable();

                // 事件が発生した場合はメッセージを変更してフラグを戻す
                if (StageSaveData.Instance.IsRewarded)
                {
                    RewardText.text = "霊撃の効果が切れてしまいました……。\r\n動画広告を見ると再び霊撃が発動します！\r\n\r\n動画を表示しますか？";
                    StageSaveData.Instance.IsRewarded = false;
                }
            }
            else
            {
                yield return new WaitForSeconds(1.2f);
                SystemController.Singleton.ChangeAudio(CurrentEventFlow.GetBgmName());
                FadeManager.Instance.LoadScene(CurrentEventFlow.Scene, 0.5f);
            }
        }
    }

    /// <summary>
    /// Button handler on the reward panel. CurrentEventFlow is non-null here, because the panel is
    /// only shown on the branch that has a flow.
    /// </summary>
    public void OnMoveToNext()
    {
        SystemController.Singleton.ChangeAudio(CurrentEventFlow.GetBgmName());
        FadeManager.Instance.LoadScene(CurrentEventFlow.Scene, 0.5f);
    }

    /// <summary>
    /// モバイル広告表示後、強制戻しのため使用
    /// </summary>
    static public void MoveToNext()
    {
        // ロード中の場合は処理を行わない
        if (isLoading)
        {
            return;
        }

        isLoading = true;

        // 練習村は一回だけ
        if (StageSaveData.Instance.IsPractice)
        {
            // A null id makes GetNextScene delete the save and return to the Menu.
            StageSaveData.Instance.EventId = null;
            FadeManager.Instance.LoadScene("Load", 0.5f);
        }
        else
        {
            // Advances to the NextId of the flow matching the current EventId. For example, from
            // event "a" whose NextId is "b", the Load scene opens "b".
            var e = StageSaveData.CurrentHamlet.GetEventFlows().Find(c => c.Id == StageSaveData.Instance.EventId);
            Debug.Log("Move To Next : " + e.NextId);
            StageSaveData.Instance.EventId = e.NextId;

            // 終了後にRewardVideoの広告を表示する
            if (e.ShowAd)
            {
                // Makes the next Load scene show the reward panel before the next event.
                StageSaveData.Instance.RewardAdFlag = true;
            }

            FadeManager.Instance.LoadScene("Load", 0.5f);
        }
    }

    static public void MoveToSpecialEvent(string eventId)
    {
        // ロード中の場合は処理を行わない
        if (isLoading)
        {
            return;
        }

        isLoading = true;
        Debug.Log("Move To Next : " + eventId);
        StageSaveData.Instance.EventId = eventId;
        TIPS = null;
        FadeManager.Instance.LoadScene("Load", 0.5f);
    }

    /// <summary>
    /// Reloads Load without changing EventId, so the same event opens again. This method does not
    /// set isLoading.
    /// </summary>
    static public void LoadSameMainAgain()
    {
        FadeManager.Instance.LoadScene("Load", 0.5f);
    }

    static public void BackToTitle()
    {
        StageSaveData.Instance.EventId = Title;
        FadeManager.Instance.LoadScene("Load", 0.5f);
    }

    static public void StartEventFlow()
    {
        FadeManager.Instance.LoadScene("Load", 0.5f);
    }

    static public Stage GetStage()
    {
        return StageSaveData.CurrentHamlet.GetStage(StageSaveData.Instance.EventId);
    }

    /// <summary>
    /// Hides the choice buttons and shows a tip while the video loads. The callbacks route success
    /// to RewardOk and failure to RewardNg.
    /// </summary>
    public void ShowRewardVideo()
    {
        SaveManager.SendLog("ShowRewardVideo", null);
        RewardText.text = $"動画を読み込み中です。{Environment.NewLine}{Environment.NewLine}";
        RewardBeforeButtons.SetActive(false);
        ShowTips();

        AdMobManager.Singleton.LoadStart(
            () => RewardOk(),
            r => RewardNg(r));
    }

    internal void RewardOk()
    {
        TipsPanel.Disable();
        // Saved so that ResultPanelController doubles the score. Loading clears it the next time a
        // reward prompt appears, showing the expired message.
        StageSaveData.Instance.IsRewarded = true;
        StageSaveData.Save();

        RewardText.text = $"霊撃が発動しました！{Environment.NewLine}獲得できるSkill Pointが２倍になります！";
        RewardAfterButtons.Enable();
    }

    /// <summary>
    /// Both this and RewardOk enable the after-buttons so the player can continue. Results without
    /// their own message show the enum value as the error code.
    /// </summary>
    internal void RewardNg(AdMobManager.RewardResult result)
    {
        TipsPanel.Disable();

        switch (result)
        {
            case AdMobManager.RewardResult.Canceled:
                RewardText.text = $"動画が途中でキャンセルされました。{Environment.NewLine}霊撃に失敗しました……。";
                break;

            case AdMobManager.RewardResult.LoadError:
                RewardText.text = $"動画が読み込めません。{Environment.NewLine}霊撃に失敗しました……。";
                break;

            default:
                RewardText.text = $"想定外のエラーにより、{Environment.NewLine}霊撃に失敗しました……。エラーコード：{result}";
                break;
        }
        RewardAfterButtons.Enable();
    }

    /// <summary>
    /// The list is built once, including tips from hamlets with a high score above zero; each call
    /// then shows one random entry.
    /// </summary>
    private void ShowTips()
    {
        if (TIPS == null)
        {
            var tips = new List<string>();
            tips.Add("挑戦する村は随時追加中です。お楽しみに！");
            tips.Add("霊夢は霊媒師をベースとしたスペルを使えます。退場者の声を聞き、戦いを有利に進めましょう！");
            tips.Add("魔理沙は占い師をベースとしたスペルを使えます。人狼を暴き、戦いを有利に進めましょう！");
            tips.Add("咲夜は騎士をベースとしたスペルを使えます。仲間を護り、戦いを有利に進めましょう！");
            tips.Add("妖夢は共鳴者をベースとしたスペルを使えます。仲間を作り、戦いを有利に進めましょう！");
            tips.Add("リーダーが指定しない限り、騎士は自分を守りません。");
            tips.Add("共鳴者のCOを占い師のCOよりも後に行うと、偽占い師をあぶり出せるかも");
            tips.Add("同じ人の護衛に何度も成功すると、人狼は狐だと勘違いして襲撃対象から外すかも");
            tips.Add("騎士の護衛対象を指定した場合、人狼は高い確率でその相手は襲撃対象に選びません");
            tips.Add("真偽問わず、占い師から〇判定を出された人ほど、人狼から狙われやすくなります");
            tips.Add("ステージクリア時のSkillPointにはステージ番号に応じたボーナス値が加算されます");
            tips.Add("日数が経つほど偽COの確率は上がります");
            tips.Add("狐がいる場合は狼をあえて残すという戦略も");
            tips.Add("霖之助に取得可能なスキルはありません……");
            tips.Add("スキルの中には特定の条件を満たさないと獲得できないものがあります");
            tips.Add("一部の村を除き、各ステージはノーマル→ハード→ルナティックと徐々に難しくなっていきます");
            tips.Add("ルナティックが難しければ、他の村のノーマルやハードでキャラを育ててから再挑戦しましょう");
            tips.Add("ルナティックはボムを上手く活用しなければクリアできない難易度に設定されています");
            tips.Add("ノーマルやハードではPowerを温存してルナティックに備えましょう");
            tips.Add("運が絡むことも多々あるので、エクステンドのスキルで残機を増やしておくのも戦略です");
            tips.Add("基本的に騙られにくい共鳴者も、CO時に一人でも欠けていれば騙りが出る可能性があります");
            tips.Add("猫又を処刑すると、村人・人狼・狐すべてが呪いの対象となります");
            tips.Add("ステージ終了後、右下に表示される履歴ボタンを押すと、ステージ中に起こった事が順に確認できます");
            tips.Add("初心者村は何度でもやり直せます。忘れてしまった事があれば、初心に返ってみましょう");

            TIPS = tips;

            foreach (var h in Hamlet.AllHamlets.Values)
            {
                if (h.GetHiScore() > 0)
                {
                    h.AddTips(TIPS);
                }
            }
        }

        TipsDescription.text = TIPS.GetRandom();
        TipsPanel.Enable();
    }
}
