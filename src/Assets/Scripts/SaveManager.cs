/*
 * Stores game state in PlayerPrefs and sends play events to Unity Analytics. SaveData subclasses
 * are stored as JSON strings keyed by their class FullName, and OnLoaded runs after each load.
 * Scores and per-event view counts are stored as plain ints under their own keys. Every Send*Log
 * method goes through SendEventToAnalytics, which prefixes the event name with appCode. When a
 * send fails, it keeps the error text until a later successful send can report it as a separate
 * error event.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;

/// <summary>
/// Base class for anything stored through SaveManager. Load needs a parameterless constructor, and
/// it calls OnLoaded on every instance it returns, including a freshly created default.
/// </summary>
public class SaveData
{
    /// <summary>
    /// 読み込まれた時の処理をここに書きます。
    /// </summary>
    public virtual void OnLoaded()
    {
    }

    /// <summary>
    /// 保存される時の処理をここに書きます。
    /// </summary>
    public virtual void OnSaving()
    {
    }
}

public static class SaveManager
{
    /// <summary> Analyticsの識別子 </summary>
    private const string appCode = "tohoJinro";

    /// <summary>
    /// Text of the latest failed Analytics send. It is cleared once it has been reported after a
    /// successful send.
    /// </summary>
    private static string lastErrorMessage;

    /// <summary>
    /// セーブ情報が存在するかどうか。渡された型をキーにして検索する。
    /// </summary>
    public static bool HasSaveData<T>()
    {
        return PlayerPrefs.HasKey(typeof(T).FullName);
    }

    /// <summary>
    /// 指定されたキーのデータを読んで戻す。
    /// </summary>
    private static T Load<T>(string key) where T : SaveData, new()
    {
        string json = PlayerPrefs.GetString(key);
        // A missing key gives an empty string, so a first-run load returns a new default T instead
        // of parsing JSON.
        T data = string.IsNullOrEmpty(json) ? new T() : JsonUtility.FromJson<T>(json);
        data.OnLoaded();
        return data;
    }

    /// <summary>
    /// 渡された型からクラスのFullNameを取得し、そのデータを読んで戻す
    /// </summary>
    public static T Load<T>() where T : SaveData, new()
    {
        return Load<T>(typeof(T).FullName);
    }

    /// <summary>
    /// 指定されたキーのスコアを取得する。
    /// </summary>
    public static int LoadScore(string key)
    {
        // -1 marks a key that has no score yet, so any score of 0 or more counts as an improvement
        // in UpdateScore.
        return PlayerPrefs.GetInt(key, -1);
    }

    /// <summary>
    /// EventIdからシーンを見た回数を取得する
    /// </summary>
    public static int LoadEventCount(string eventId)
    {
        var key = "event_count_" + eventId;
        return PlayerPrefs.GetInt(key, 0);
    }

    /// <summary>
    /// 指定されたキーに保存する。
    /// </summary>
    private static void Save(string key, SaveData data)
    {
        var json = JsonUtility.ToJson(data);
        PlayerPrefs.SetString(key, json);
        Debug.Log("Save " + key + ": " + json);
    }

    /// <summary>
    /// 渡されたデータのクラス名からfullNameを取得し、データを保存する
    /// </summary>
    public static void Save<T>(T data) where T : SaveData
    {
        // The key comes from the runtime type of data, not from T. It matches Load<T> and
        // HasSaveData<T> only when the instance's class is exactly T.
        Save(data.GetType().FullName, data);
    }

    /// <summary>
    /// スコアを更新する。
    /// </summary>
    public static int UpdateScore(string key, int score)
    {
        var prevScore = LoadScore(key);
        // Only a strictly higher score is written. With a previous 120, a new 150 is stored and
        // returned, while a new 120 leaves storage unchanged and returns 120.
        if (prevScore < score)
        {
            Debug.Log("Save " + key + ": " + score);
            PlayerPrefs.SetInt(key, score);
            return score;
        }
        else
        {
            return prevScore;
        }
    }

    /// <summary>
    /// イベントを見た回数を記録する
    /// </summary>
    public static void SaveEventCount(string eventId, int count)
    {
        var key = "event_count_" + eventId;
        Debug.Log("Save " + key + ": " + count);
        PlayerPrefs.SetInt(key, count);
    }

    /// <summary>
    /// 指定された型の情報を削除する。
    /// </summary>
    public static void Delete<T>()
    {
        var key = typeof(T).FullName;
        PlayerPrefs.DeleteKey(key);
    }

    /// <summary>
    /// 全ての情報を削除する。
    /// </summary>
    public static void Reset()
    {
        // Clears every PlayerPrefs key, including scores and event counts, not just SaveData
        // entries.
        PlayerPrefs.DeleteAll();
    }

    /// <summary>プレイしている子毎に集計したい場合</summary>
    public static void SendWinLog(Player player, Stage stage, int score)
    {
        var LogName = "Win" + player.Data.Key;
        SendEventToAnalytics(LogName, stage.Key, score);
    }

    /// <summary>プレイしている子毎に集計したい場合</summary>
    public static void SendLoseLog(Player player, Stage stage, StageResult result)
    {
        var LogName = "Lose" + player.Data.Key;
        SendEventToAnalytics(LogName, stage.Key, result.Name);
    }

    public static void SendSkillLog(Player player, int id)
    {
        SendEventToAnalytics("Skill", player.Data.Key, id.ToString());
    }

    public static void SendSpellLog(Spell spell, Stage stage)
    {
        SendEventToAnalytics("Spell", spell.Id.ToString(), stage.Key);
    }

    public static void SendRewardAdLog(string eventId, string result)
    {
        SendEventToAnalytics("Reward", eventId, result);
    }

    /// <summary>
    /// 雑多なログ
    /// valueがnullのときは、現在の村の情報を入れる
    /// </summary>
    public static void SendLog(string key, object value = null)
    {
        if (value == null)
        {
            // With no value given, the current hamlet's Id is sent in its place.
            SendEventToAnalytics("Log", key, StageSaveData.CurrentHamlet.Id);
        }
        else
        {
            SendEventToAnalytics("Log", key, value);
        }
    }

    /// <summary>
    /// 開発中は無効にしておきたいので、switchで切り替えられるようにしておく
    /// </summary>
    static bool sendLog = true;

    /// <summary>
    /// Analyticsにイベントを送る
    /// </summary>
    private static void SendEventToAnalytics(string eventName, string key, object value)
    {
        Debug.Log("SendEventToAnalytics: " + eventName + ":" + key + " = " + value.ToString());

        if (sendLog)
        {
            // Event names become appCode, an underscore, then eventName; for example, Skill is
            // sent as tohoJinro_Skill.
            var analyticsEventName = appCode + "_" + eventName;
            var result = Analytics.CustomEvent(analyticsEventName, new Dictionary<string, object>
                () {
                { key, value }
            });

            if (result == AnalyticsResult.Ok)
            {
                // A stored failure is reported only after a later send succeeds. It is then
                // cleared, so it is sent once.
                if (!string.IsNullOrEmpty(lastErrorMessage))
                {
                    Debug.Log("Send error message: " + lastErrorMessage);
                    Analytics.CustomEvent(appCode + "_Error", new Dictionary<string, object>
                        () {
                        { "lastMessage", lastErrorMessage }
                    });
                    lastErrorMessage = null;
                }
            }
            else
            {
                // A new failure replaces any earlier unreported message, so only the latest one is
                // kept.
                lastErrorMessage = string.Format("Error to send a Analytics Custom Event ({0}_{1} {2} = {3}): {4}",
                            appCode, eventName, key, value, result);
                Debug.LogError(lastErrorMessage);
            }
        }
    }
}
