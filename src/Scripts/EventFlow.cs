/*
 * Describes one step in an event chain: its id, the scene to load, the next step's id, plus
 * optional story text, stage event id, ad flag and BGM name. The shorter constructors fill
 * defaults and forward to the full one.
 */
using System;

public class EventFlow
{
    /// <summary>
    /// This form fixes the scene to "Main", reuses id as StageEventId and leaves ShowAd false.
    /// </summary>
    public EventFlow(string id, string nextId)
    {
        this.Id = id;
        this.Scene = "Main";
        this.NextId = nextId;
        this.StageEventId = id;
    }

    /// <summary>
    /// Reuses nextId as StageEventId, with no story description and no ad.
    /// </summary>
    public EventFlow(string id, string scene, string nextId) : this(id, scene, nextId, null, nextId, false)
    {
    }

    public EventFlow(string id, string scene, string nextId, string storyModeStr, bool showAd = false) : this(id, scene, nextId, storyModeStr, nextId, showAd)
    {
    }

    public EventFlow(string id, string scene, string nextId, string storyModeStr, string stageEventId, bool showAd = false)
    {
        this.Id = id;
        this.Scene = scene;
        this.NextId = nextId;
        this.StoryModeDesc = storyModeStr;
        this.StageEventId = stageEventId;
        this.ShowAd = showAd;
    }

    public string Id { get; set; }

    public string Scene { get; set; }

    public string NextId { get; set; }

    public string StoryModeDesc { get; set; }

    public string StageEventId { get; set; }

    public string UnlockEventName { get; set; }

    public bool ShowAd { get; set; }

    public string BgmName { get; set; }

    /// <summary>
    /// Stageを一応開始する時のシーンならTrue
    /// </summary>
    public bool ShownAsPractice
    {
        get { return this.Scene == "Main"; }
    }

    /// <summary>
    /// Falls back to the scene name, so Scene "Main" with no BgmName yields "Main".
    /// </summary>
    public string GetBgmName()
    {
        if (String.IsNullOrEmpty(BgmName)) {
            return Scene;
        } else {
            return BgmName;
        }
    }
}
