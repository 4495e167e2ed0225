/*
 * Base component for a selectable game-master character; subclasses supply its stages, event flow
 * and spell effects. In Awake each instance takes its GameObject name as Id, registers in
 * AllHamlets and gets an empty PostConditionHamlets list. In Start it runs the subclass Init, then
 * appends itself to the PostConditionHamlets of each prerequisite. High scores go through
 * SaveManager under keys built from Id, and IsOpened reads the prerequisites' scores.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class Hamlet : MonoBehaviour
{

    #region Static Field

    /// <summary>
    /// Keyed by Id; when two objects share a name, only the first one to wake is kept.
    /// </summary>
    public static Dictionary<string, Hamlet> AllHamlets = new Dictionary<string, Hamlet>();

    #endregion

    #region Unity Inspector Set Field

    // キャラクター画像
    public Sprite GmThumbnailSprite;
    // 名前
    public string Name;
    // 画像
    public Sprite GmSprite;
    // プレコンディション
    public Hamlet[] PreConditionHamlets;

    #endregion

    #region Property

    // ID(シーン名から取る)
    public string Id { get; set; }
    // 名前
    public string GmName { get; set; }
    // 短縮表記
    public string GmAlias { get; set; }
    // 種族
    public string GmRace { get; set; }
    // フルネーム
    public string GmFullName { get; set; }
    // 英語表記
    public string GmEngName { get; set; }
    // 特殊能力
    public string GmSkill { get; set; }
    // 補足
    public string GmDescription { get; set; }
    // ポストコンディション(プレコンディションを持つ隠しキャラ)
    public List<Hamlet> PostConditionHamlets { get; private set; }

    /// <summary>
    /// Not tied to this instance: it reads the spell of whatever stage the StageController
    /// currently holds.
    /// </summary>
    public GmSpell CurrentSpell { get { return StageController.Singleton.CurrentStage.GmSpell; } }

    /// <summary>
    /// For example, Id "Keine" gives "KeineTotal", and a player whose Key is "P1" is stored under
    /// "P1_KeineTotal".
    /// </summary>
    public string HiScoreKey { get { return Id + "Total"; } }
    private string PlayerHiScoreKey(PlayerData player) { return player.Key + "_" + HiScoreKey; }
    #endregion


    protected Hamlet() { }

    #region Method

    /// <summary>
    /// Unity calls Start after the Awake of objects loaded together, so each prerequisite's list
    /// already exists when this adds itself; the lists end up as reverse links of
    /// PreConditionHamlets.
    /// </summary>
    public void Start()
    {
        Init();
        foreach (var b in PreConditionHamlets)
        {
            b.PostConditionHamlets.Add(this);
        }
    }

    public void Awake()
    {
        Id = name;
        PostConditionHamlets = new List<Hamlet>();
        if (!AllHamlets.ContainsKey(Id))
        {
            AllHamlets.Add(Id, this);
        }
    }

    public virtual bool IsTutorial() { return false; }

    public virtual string GetFormationString(Stage stage)
    {
        return stage.GetFormationString();
    }

    public virtual string GetFirstEventId()
    {
        return "start";
    }

    /// <summary>
    /// Shared by every subclass that returns it. Stages st01 to st15 chain in order, with talk
    /// events before stages 1, 6 and 11 opening the three difficulty bands. Stages 11 to 15 use the
    /// MainLuna track, and stEnding leads to stClear, while unlock stands outside the chain.
    /// </summary>
    protected static List<EventFlow> BaseEventFlows = new List<EventFlow>()
    {
        new EventFlow("st01Before", "Talk", "st01", "ノーマル ステージ1～", true),
        new EventFlow("st01", "st02"),
        new EventFlow("st02", "st03"),
        new EventFlow("st03", "st04"),
        new EventFlow("st04", "st05"),
        new EventFlow("st05", "st06Before"),
        new EventFlow("st06Before", "Talk", "st06", "ハード ステージ6～", true),
        new EventFlow("st06", "st07"),
        new EventFlow("st07", "st08"),
        new EventFlow("st08", "st09"),
        new EventFlow("st09", "st10"),
        new EventFlow("st10", "st11Before"),
        new EventFlow("st11Before", "Talk", "st11", "ルナティック ステージ11～", true),
        new EventFlow("st11", "st12") { BgmName = "MainLuna" },
        new EventFlow("st12", "st13") { BgmName = "MainLuna" },
        new EventFlow("st13", "st14") { BgmName = "MainLuna" },
        new EventFlow("st14", "st15") { BgmName = "MainLuna" },
        new EventFlow("st15", "stEnding") { BgmName = "MainLuna" },
        new EventFlow("stEnding", "Talk", "stClear"),
        new EventFlow("stClear", "Share", null),
        new EventFlow("unlock", "Talk", null) { BgmName = "Unlock" },
    };
    public abstract List<EventFlow> GetEventFlows();

    public int UpdateHiScore(int score)
    {
        // Stores StageSaveData's running total under this character's key and returns whatever
        // SaveManager.UpdateScore reports.
        return SaveManager.UpdateScore(HiScoreKey, StageSaveData.Instance.TotalScore);
    }

    public int UpdateHiScore(int score, PlayerData player)
    {
        return SaveManager.UpdateScore(PlayerHiScoreKey(player), StageSaveData.Instance.TotalScore);
    }

    public int GetHiScore(PlayerData player)
    {
        return SaveManager.LoadScore(PlayerHiScoreKey(player));
    }

    public int GetHiScore()
    {
        return SaveManager.LoadScore(HiScoreKey);
    }

    /// <summary>
    /// A null or empty prerequisite array counts as open. Otherwise every prerequisite needs a
    /// saved score above zero, and the first one at zero or less closes this character.
    /// </summary>
    public bool IsOpened()
    {
        if (PreConditionHamlets == null)
            return true;
        foreach (var hamlet in PreConditionHamlets)
        {
            var hiScore = hamlet.GetHiScore();
            if (hiScore <= 0)
                return false;
        }
        return true;
    }

    public abstract Stage GetStage(string eventId);

    public virtual void AddTips(List<string> tips) { }

    public virtual string GetSelectedHistoryString(Role role) { return role.GetSelectedHistoryString(); }

    public virtual StageResult Judge(StageResult result) { return result; }

    public abstract void Init();
    #endregion
}
