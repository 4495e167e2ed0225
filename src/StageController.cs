/*
 * Runs one stage of the werewolf game as a day and night loop, and owns its screen text, buttons
 * and result log. Init seats the characters and calls SunRise. The discussion-end button calls
 * Twilight, which executes the chosen character and calls SunSet. SunSet resolves night hooks and
 * the werewolf bite, then calls SunRise again. Roles report deaths back through Kill, Carse and
 * Punish, whose public death messages are buffered until the next SunRise prints them. SunRise
 * then calls Judge, and EndStage offers the next stage, a continue that costs a life, or game
 * over.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class StageController : MonoBehaviour
{
    private static readonly string NewLine = Environment.NewLine;
    public static StageController Singleton;
    public int DayNum { get; private set; }
    /// <summary>
    /// 現在のデータ
    /// </summary>
    public Stage CurrentStage { get; set; }
    public Text StageText;//ステージ情報テキスト
    public Text FormationText;
    public Text PlayerStatusText;//プレイヤー情報テキスト
    public Text MessageText;//オウム返しメッセージ
    public UIPanelController BlackOutPanel;
    public SpellSelectPanelController SpellSelectPanel;
    public Button DoneButton;
    public Button ContinueButton;
    public Button NextStageButton;
    public Button GameOverButton;
    public Transform GameOverImage;
    public Button ComingOutButton;
    /// <summary>
    /// Chosen through SetPunishedCharacter and cleared at each SunRise; Punish without an argument
    /// reads it and needs it to be set.
    /// </summary>
    public Character PunishedCharacter { get; private set; } = null;    //処刑対象キャラクター
    public Character PlayCharacter { get; set; }      //プレイヤーが担当しているキャラクター
    //処刑されたキャラクター
    public List<Character> PunishedCharacters => CharactersOnStage.FindAll(c => c.Status == CharacterStatus.Punished);
    //公開上生存しているキャラクター
    public List<Character> AlivesInAppearance => CharactersOnStage.FindAll(c => c.Status.IsAliveInAppearance);
    //生存しているキャラクター
    public List<Character> Alives => CharactersOnStage.FindAll(c => !c.Status.IsDead);
    /// <summary>
    /// The same list object that Init receives, sorted in place there; the filtered properties
    /// above each build a new list from it on every access.
    /// </summary>
    public List<Character> CharactersOnStage { get; private set; } = null;
    //bool型：処刑できるかどうか
    public bool CanPunish { get; set; } = false;
    /// <summary>
    /// SunSet runs it and then clears it, but only while the player character is alive; otherwise
    /// it stays subscribed for a later night.
    /// </summary>
    public event Action PlayerEventAtNight = null;
    public bool IsEnded { get; private set; } = false;
    public Character BittenCharacter { get; private set; } = null;

    List<string> killedMessages = new List<string>();
    /// <summary>
    /// True from Init until the first SunRise that does not end the stage; on that day it
    /// suppresses the peaceful-morning line and the daily power recovery.
    /// </summary>
    bool isFirstDay = false;

    public int CatCount { get; private set; }
    /// <summary>
    /// 村人の数を数えて返すメソッド。
    /// </summary>
    public int CitizenCount
    {
        get
        {
            // Example: three living characters whose role counts as villager, plus an extra count
            // of 1, gives 4.
            int ret = Alives.FindAll(c => c.RoleType.IsCitizenCount == true).Count;
            ret += StageSaveData.CurrentPlayer.GetCitizenExtraCount();
            return ret;
        }
    }

    private void Awake()
    {
        Singleton = this;
        killedMessages = new List<string>();
        ResultScrollView.SetActive(false);
        ResultText.text = string.Empty;
        MessageText.text = string.Empty;
        HistoryButton.Disable();
    }

    /// <summary>
    /// 対象キャラクターの役割設定メソッド。
    /// </summary>
    /// <param name="characters">キャラクターリスト(プレイヤー含める)</param>
    public void Init(List<Character> characters)
    {
        FormationText.text = CurrentStage.GetFormationString();

        //メッセージのスクロール位置をリセットする
        ScrollRect scrollRect = MessageText.GetComponentInParent<ScrollRect>();
        scrollRect.SetActive(false);
        scrollRect.SetActive(true);

        CharactersOnStage = characters;

        // Taken before the Sort below, so the player is whoever came first in the caller's list,
        // even if sorting moves them.
        PlayCharacter = characters[0];//参加キャラも表示順の一番上

        CharactersOnStage.Sort();

        IsEnded = false;

        isFirstDay = true;
        // Counted from the stage's assigned roles, not from living characters; Carse lowers it by
        // one for each curse death.
        CatCount = Count(RoleType.Cat);
        DoneButton.Disable();
        ContinueButton.Disable();
        GameOverButton.Disable();
        NextStageButton.Disable();

        //最初の夜に向けて、役職ごとの開始時の呼びかけをする。
        foreach (Character character in CharactersOnStage)
        {
            if (!character.Status.IsDead)
            {
                character.Role.Init();
            }
        }

        // On a fresh controller DayNum is 0, so this first SunRise makes it day 1.
        SunRise();
    }

    /// <summary>
    /// 話し合い終了宣言ボタンに登録するメソッド。
    /// </summary>
    public void Twilight(object sender, EventArgs args)
    {
        MessageText.text = string.Empty;
        AddHistory("■" + DayNum + "日目の話し合いが終了しました。");

        // The coroutine only flashes the panel for half a second; the rest of this method runs at
        // once without waiting for it.
        StartCoroutine(BlackOut());
        foreach (Character character in Alives)
        {
            // Alives is a snapshot taken when the loop starts, so status is checked again in case
            // an earlier role's hook has already killed this character. The same pattern recurs in
            // SunSet and SunRise.
            if (!character.Status.IsDead)
            {
                character.Role.Twilight();
            }
        }

        Punish();
        SunSet();
    }

    /// <summary>
    /// 黒くなるやつ
    /// </summary>
    /// <returns></returns>
    private IEnumerator BlackOut()
    {
        BlackOutPanel.Show();
        yield return new WaitForSeconds(0.5f);
        BlackOutPanel.Disable();
    }

    /// <summary>
    /// 夜行動を自動で行うメソッド。
    /// </summary>
    public void SunSet()
    {
        AddHistory("■夜になりました。");
        if (PlayerEventAtNight != null && !PlayCharacter.Status.IsDead)
        {
            PlayerEventAtNight();
            PlayerEventAtNight = null;
        }

        //人狼襲撃対象を処理する
        foreach (Character character in Alives)
        {
            if (!character.Status.IsDead)
            {
                character.Role.Night();
            }
        }
        //人狼がいれば、誰を噛むか決める。
        if (CharactersOnStage.Find(c => !c.Status.IsDead && c.HasRole(RoleType.Werewolf)) != null)
        {
            Character actor = Alives.FindRandom(c => c.HasRole(RoleType.Werewolf));
            Character target = Werewolf.SelectBittenCharacter();

            // BittenCharacter is set only when the bite lands. A null target, an already dead
            // target, or a Bitten call that returns false each leave it null. When the target is
            // the player character, the player's save data decides instead of the role.
            if (target == null)
            {
                AddHistory("人狼の襲撃対象が一人も残っていません。");
                BittenCharacter = null;
            }
            else if (target.Status.IsDead)
            {
                AddHistory("人狼が" + target.NameWithRole + "を襲撃しましたが、既に退場していました。");
                BittenCharacter = null;
            }
            else if (target == PlayCharacter)
            {
                if (StageSaveData.CurrentPlayer.Bitten(actor))
                {
                    BittenCharacter = target;
                }
                else
                {
                    BittenCharacter = null;
                }
            }
            else
            {
                if (target.Role.Bitten(actor))
                {
                    BittenCharacter = target;
                }
                else
                {
                    BittenCharacter = null;
                }
            }
        }

        //人狼襲撃対象の判定を処理する
        foreach (Character character in Alives)
        {
            if (!character.Status.IsDead)
            {
                character.Role.MidNight();
            }
        }

        SunRise();
    }
    public void SunRise()
    {
        AddHistory("■朝になりました。");
        DayNum++;
        foreach (Character character in Alives)
        {
            if (!character.Status.IsDead)
            {
                character.Role.Morning();
            }
        }

        // On the first morning no peaceful-morning line appears, and RefreshKilledMessage returns
        // at once if nothing was buffered.
        if (killedMessages.Count == 0 && !isFirstDay)
        {
            AddMessage("平和な朝がやってきました。");
        }
        else
        {
            RefreshKilledMessage();
        }

        //脱落人数隠蔽の状態を解除
        foreach (Character character in CharactersOnStage.FindAll(c => c.Status == CharacterStatus.KilledSilently))
        {
            character.Status = CharacterStatus.Killed;
            Debug.Log(character.Name + "'s death is opened");
        }

        DoneButton.SetActive(false);

        //情報公開が必要なキャラ毎の処理をする
        foreach (Character character in Alives)
        {
            if (!character.Status.IsDead)
            {
                character.Role.Publish();
            }
        }

        //全員分の初期化処理をする(スペルの持続効果を想定)
        foreach (Character character in CharactersOnStage)
        {
            character.Reset();
            character.Role.DayTime();
        }

        if (CurrentStage.GmSpell != null && CurrentStage.GmSpell.DairyAction != null)
        {
            CurrentStage.GmSpell.DairyAction();
        }

        StageSaveData.CurrentPlayer.DailyReset();
        StageText.text = "Stage " + CurrentStage.Number + " Day " + DayNum;
        PunishedCharacter = null;
        CanPunish = true;

        // Power recovery starts on the second morning: the first SunRise only clears isFirstDay,
        // and each later one that does not end the stage calls RecoverPowerPerDay.
        if (!Judge())
        {
            if (isFirstDay)
            {
                isFirstDay = false;
            }
            else
            {
                StageSaveData.CurrentPlayer.RecoverPowerPerDay();
            }
            AddHistory("=======================================");
            AddHistory("■" + DayNum + "日目の話し合いを開始しました。");
        }

        UpdatePlayerStatusText();
    }

    public bool Judge()
    {
        // The checks are chained. The werewolf check runs only if the villager check returned
        // null. Fox.Judge sees only a non-null result and may replace it. The hamlet always gets
        // the last say, even on null. A null result at the end means play continues.
        StageResult result = Citizen.Judge();
        result = result ?? Werewolf.Judge();
        result = result != null ? Fox.Judge(result) : null;
        result = StageSaveData.CurrentHamlet.Judge(result);

        if (result == null)
        {
            return false;
        }

        EndStage(result);
        return true;
    }

    /// <summary>
    /// A clear enables the next stage. Otherwise, with Life already 0 the save is deleted and only
    /// game over remains; with Life above 0, one life is spent and saved before Continue is
    /// offered. For example, Life 1 becomes 0, and the next loss ends the game. Every non-clear
    /// result is also sent as a lose log.
    /// </summary>
    public void EndStage(StageResult result)
    {
        IsEnded = true;
        HistoryButton.Enable();
        AddMessage(result.Message);
        foreach (var character in CharactersOnStage)
        {
            character.Button.ResultImage.gameObject.SetActive(true);
        }
        DoneButton.Disable();
        ComingOutButton.Disable();

        if (CurrentStage.GmSpell != null && CurrentStage.GmSpell.FinishAction != null)
        {
            CurrentStage.GmSpell.FinishAction();
        }

        if (result.Clear)
        {
            NextStageButton.Enable();
        }
        else
        {
            if (StageSaveData.CurrentPlayer.Life == 0)
            {
                SaveManager.Delete<StageSaveData>();
                GameOverButton.Enable();
            }
            else
            {
                StageSaveData.CurrentPlayer.Life--;
                StageSaveData.CurrentPlayer.Save();
                ContinueButton.Enable();
            }

            SaveManager.SendLoseLog(StageSaveData.CurrentPlayer, CurrentStage, result);
        }
    }

    /// <summary>
    /// 引数のキャラクターを処刑対象キャラクターに更新するメソッド。
    /// </summary>
    /// <param name="character">更新するキャラクター</param>
    public void SetPunishedCharacter(Character character)
    {
        if (PunishedCharacter != null)
        {
            PunishedCharacter.Button.MarkedImage.Disable();
        }
        PunishedCharacter = character;
        PunishedCharacter.Button.MarkedImage.Enable();

        DoneButton.Enable();
    }
    /// <summary>
    /// 処刑対象キャラクターを初期値に戻すメソッド。
    /// </summary>
    public void ResetPunishedCharacter()
    {
        PunishedCharacter.Button.MarkedImage.Disable();
        PunishedCharacter = null;
        DoneButton.Disable();
    }

    /// <summary>
    /// 対象キャラを「退場者」にするメソッド。
    /// </summary>
    /// <param name="character">退場するキャラクター</param>
    public void Kill(Character character)
    {
        AddHistory(character.NameWithRole + "が脱落しました。");
        killedMessages.Add(character.Name + "が無残な姿で発見されました。");
        KillSilentry(character);
    }

    public void Carse(Character character)
    {
        CatCount--;
        AddHistory(character.NameWithRole + "が猫又の呪いを受けて脱落しました。");
        killedMessages.Add(character.Name + "が猫又に食べられた格好で発見されました。");
        KillSilentry(character);
    }

    /// <summary>
    /// Marks the death without revealing it, then cascades: each living partner goes through Kill,
    /// which can in turn reach that partner's own partners.
    /// </summary>
    private void KillSilentry(Character character)
    {
        character.Status = CharacterStatus.KilledSilently;
        character.Button.DeadImage.Enable();

        var partners = character.Partners;
        foreach (var partner in partners)
        {
            if (!partner.Status.IsDead)
            {
                AddHistory(character.NameWithRole + "の脱落がパートナーの" + partner.NameWithRole + "に連鎖しました。");
                Kill(partner);
            }
        }
    }

    /// <summary>
    /// 処刑処理を行うメソッド。
    /// </summary>
    public void Punish()
    {
        PunishedCharacter.Button.MarkedImage.Disable();
        if (CanPunish)
        {
            Punish(PunishedCharacter);
        }
        else
        {
            AddMessage("処刑が妨害されました。");
            PunishedCharacter = null;
        }
    }
    /// <summary>
    /// Unlike Kill, the notice goes straight to MessageText and is not buffered. The role's
    /// Punished hook runs after the status change, and partner deaths then cascade as in
    /// KillSilentry.
    /// </summary>
    public void Punish(Character character)
    {
        character.Status = CharacterStatus.Punished;
        character.Button.PunishedImage.Enable();
        MessageText.text += character.Name + "は処刑されました。" + NewLine;

        AddHistory(character.NameWithRole + "は処刑されました。");

        character.Role.Punished();

        var partners = character.Partners;
        foreach (var partner in partners)
        {
            if (!partner.Status.IsDead)
            {
                AddHistory(character.NameWithRole + "の脱落がパートナーの" + partner.NameWithRole + "に連鎖しました。");
                Kill(partner);
            }
        }
    }

    public int Count(RoleType type) => CurrentStage.Roles.FindAll(r => r.GetRoleType() == type).Count;

    /// <summary>
    /// Characters claiming the role minus those actually assigned it; for example, three claimants
    /// against one assigned role gives 2.
    /// </summary>
    public int CountDiff(RoleType type) => CharactersOnStage.FindAll(c => c.SelfStyledRoleType == type).Count - Count(type);
    /// <summary>
    /// 役割欄で気づけない死者はいないか判定するメソッド。
    /// </summary>
    public bool IsNoUnknownDead()
    {
        foreach (Character character in CharactersOnStage)
        {
            if (!character.Status.IsAliveInAppearance)
            {
                if (character.SelfStyledRoleType == null)
                {
                    return false;
                }
            }
        }

        return true;
    }
    /// <summary>
    /// プレイヤーの情報テキスト更新用メソッド。
    /// </summary>
    private void UpdatePlayerStatusText()
    {
        string text = "Player ";
        // One star per LifeMax, filled for each remaining life: LifeMax 3 with Life 2 gives ★★☆.
        for (int i = 0; i < StageSaveData.CurrentPlayer.LifeMax; i++)
        {
            if (i < StageSaveData.CurrentPlayer.Life)
            {
                text += "★";
            }
            else
            {
                text += "☆";
            }
        }

        text += Environment.NewLine + "Power ";

        text += StageSaveData.CurrentPlayer.SpellStatus();

        PlayerStatusText.text = text;
    }

    public void UseSpell(Spell spell)
    {
        AddMessage(spell.Name + "を唱えた。");
        StageSaveData.CurrentPlayer.Power -= spell.PowerCost;

        UpdatePlayerStatusText();
        DetailsPanelController.Singleton.Close();
    }

    public void CancelSpell(string message)
    {
        MessageText.text += message + Environment.NewLine;
        DetailsPanelController.Singleton.Close();
    }

    public void RefreshKilledMessage()
    {
        if (killedMessages.Count == 0)
        {
            return;
        }

        // Sorting prints the night's deaths in string order rather than in the order they
        // happened.
        killedMessages.Sort();
        foreach (string s in killedMessages)
        {
            AddMessage(s);
        }

        killedMessages.Clear();
    }

    public void AddMessage(string message)
    {
        MessageText.text += message + NewLine;
        ResultText.text += message + NewLine;
    }

    /// <summary>
    /// Static so roles can log without a reference, but it relies on Singleton having been set in
    /// Awake.
    /// </summary>
    public static void AddHistory(string message)
    {
        Singleton.ResultText.text += message + NewLine;
        Debug.Log(message);
    }

    /// <summary>
    /// ゲームオーバーの呼び出しメソッド
    /// </summary>
    /// <returns></returns>
    public IEnumerator GameOver()
    {
        ResultScrollView.SetActive(false);
        BlackOutPanel.Show();
        GameOverImage.DOLocalMoveY(0, 3).SetEase(Ease.OutBounce);
        yield return new WaitForSeconds(5);
        SystemController.Singleton.ChangeAudio("Menu");
        FadeManager.Instance.LoadScene("Menu", 1.5f);
    }

    /// <summary>
    /// Assigned in the inspector and already used in Awake; ResultText collects both messages and
    /// history, and HistoryButton is enabled only once the stage ends.
    /// </summary>
    public Button HistoryButton;
    public GameObject ResultScrollView;
    public Text ResultText;
}

/// <summary>
/// The private constructor limits results to these five shared instances, so results are compared
/// by reference; only CitizenWin has Clear set.
/// </summary>
public class StageResult
{
    public static StageResult WipeOut = new StageResult() { Name = "WipeOut", Clear = false, Message = "そして誰もいなくなった。村は全滅しました。" };
    public static StageResult CitizenWin = new StageResult() { Name = "CitizenWin", Clear = true, Message = "村人が人狼を全滅させました。村人の勝利です。" };
    public static StageResult WerewolfWin = new StageResult() { Name = "WerewolfWin", Clear = false, Message = "人狼が村人の人数以上になりました。人狼の勝利です。" };
    public static StageResult FoxWin = new StageResult() { Name = "FoxWin", Clear = false, Message = "狐が残ったままゲームが終了しました。狐の勝利です。" };
    public static StageResult BakenekoWin = new StageResult() { Name = "BakenekoWin", Clear = false, Message = "化猫が残ったままゲームが終了しました。狐の勝利です。" };
    public string Message { get; set; }
    public bool Clear { get; set; }
    public string Name { get; set; }

    private StageResult()
    {

    }
}
