/*
 * Holds the static state of a stage run: the current player and hamlet, plus one Instance that
 * Save hands to SaveManager.
 */
using UnityEngine;

public class StageSaveData : SaveData
{
    public static StageSaveData Instance;

    public string HamletKey;

    public string PlayerKey;

    public string EventId;

    public bool IsPractice;

    public int TotalScore;

    public bool IsRewarded;

    public bool RewardAdFlag;

    /// <summary>
    /// CurrentPlayer must be set first because its data name becomes PlayerKey; every call replaces
    /// Instance.
    /// </summary>
    public static void Init(Hamlet hamlet, bool isPractice)
    {
        CurrentHamlet = hamlet;
        Instance = new StageSaveData();
        Instance.EventId = hamlet.GetFirstEventId();
        Instance.HamletKey = hamlet.name;
        Instance.PlayerKey = CurrentPlayer.Data.name;
        Instance.IsPractice = isPractice;
    }

    public static Player CurrentPlayer { get; set; }

    public static Hamlet CurrentHamlet { get; set; }

    public static void Save()
    {
        SaveManager.Save(Instance);
    }

    /// <summary>
    /// Clears the Player cached on its data before dropping both references, so the next access
    /// reloads it.
    /// </summary>
    public static void Clear()
    {
        CurrentPlayer.Data.Clear();
        CurrentPlayer.Data = null;
        CurrentPlayer = null;
    }
}
