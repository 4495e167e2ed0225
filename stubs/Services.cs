// Stand-ins for the services around the game that cannot run here:
// Unity Analytics (records each event as a log line), SocialConnector (no phone share sheet: prints what would be shared),
// AdMob (ad service, not rebuilt: no ads, so a reward video never loads unless a test's own call says it was watched)
// and FadeManager (a third-party fade script: loads the scene once the fade interval has passed).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok, NotInitialized }

    public static class Analytics
    {
        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            Console.Error.WriteLine("Analytics " + customEventName + ": " + string.Join(", ", eventData.Select(p => p.Key + " = " + p.Value)));
            return AnalyticsResult.Ok;
        }
    }
}

namespace SocialConnector
{
    public static class SocialConnector
    {
        public static void Share(string text, string url)
        {
            Console.WriteLine("Share: " + text + " " + url);
        }
    }
}

public class AdMobManager
{
    public enum RewardResult { Canceled, LoadError }

    public static AdMobManager Singleton = new AdMobManager();

    private bool watched;

    public void InitRewardVideo() { }

    public void ShowBanner() { }

    /// <summary>For a test's own call only: the next reward video counts as watched.</summary>
    public void WatchNextVideoForTest() { watched = true; }

    public void LoadStart(Action onOk, Action<RewardResult> onNg)
    {
        if (watched)
        {
            watched = false;
            onOk();
        }
        else
        {
            onNg(RewardResult.LoadError);
        }
    }
}

public class FadeManager
{
    public static FadeManager Instance = new FadeManager();

    public void LoadScene(string scene, float interval)
    {
        FrameLoop.After(interval, () => SceneManager.LoadScene(scene));
    }
}
