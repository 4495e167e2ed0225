using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts each test on the Menu scene with fresh saves, as a first run of the game; drives it as host/ does.
/// </summary>
public abstract class GameTest : IDisposable
{
    /// <summary>
    /// Keys of the player assets whose saved data is cleared before each test.
    /// </summary>
    protected static readonly string[] PlayerKeys = { "reimu", "marisa", "sakuya", "youmu", "rinnnosuke" };

    /// <summary>
    /// Order matters: saves and static state are cleared before the Menu loads, so its scripts see
    /// a first run.
    /// </summary>
    protected GameTest()
    {
        Scenes.Register();
        PlayerPrefs.DeleteAll();
        foreach (var key in PlayerKeys) PlayerData(key).Clear();
        TalkController.CustomMessages = null;
        Werewolf.AimedCharacter = null;
        // Exceptions left by an earlier test must not fail this one.
        FrameLoop.Exceptions.Clear();
        LoadMenu();
    }

    public void Dispose()
    {
        // The frame loop only logs exceptions from game callbacks, so this is where a throwing
        // callback fails the test.
        Assert.Empty(FrameLoop.Exceptions);
    }

    protected static void LoadMenu()
    {
        SceneManager.LoadScene("Menu");
        FrameLoop.Settle();
    }

    protected static PlayerData PlayerData(string key) { return Resources.Load<PlayerData>("ScriptableObjects/" + key); }
    protected static string Scene { get { return SceneManager.GetActiveScene().name; } }
    protected static string Screen { get { return Terminal.Render(); } }
    protected static StageController Stage { get { return StageController.Singleton; } }
    protected static Player CurrentPlayer { get { return StageSaveData.CurrentPlayer; } }

    protected static void Press(params string[] names)
    {
        foreach (var name in names) Assert.True(Terminal.Press(name), name + " is not on screen:\n" + Screen);
    }

    protected static bool OnScreen(string button) { return Terminal.Buttons().ContainsKey(button); }

    protected static void TapUntil(string scene)
    {
        // Gives up after 20 taps. The assert then reports which scene was reached.
        for (int i = 0; i < 20 && Scene != scene; i++) Terminal.Tap();
        Assert.Equal(scene, Scene);
    }

    /// <summary>Starts an event of a hamlet for a player, as the stage select panel's decide button does.</summary>
    protected static void StartEvent(string hamlet, string eventId, string player, bool practice = false)
    {
        if (Scene != "Menu") LoadMenu();
        StageSaveData.CurrentPlayer = PlayerData(player).Player;
        StageSaveData.Init(GameObject.Find(hamlet).GetComponent<Hamlet>(), practice);
        StageSaveData.Instance.EventId = eventId;
        StageSaveData.CurrentPlayer.Init();
        LoadController.StartEventFlow();
        FrameLoop.Settle();
    }

    protected static Character Find(Predicate<Character> match) { return Stage.CharactersOnStage.Find(match); }
    /// <summary>
    /// Leaves out the player's own character and returns the first match, or null.
    /// </summary>
    protected static Character Find(RoleType type) { return Find(c => c.RoleType == type && c != Stage.PlayCharacter); }

    /// <summary>Punishes the character through its details panel and ends the day through the confirm dialog.</summary>
    protected static void Punish(Character character)
    {
        Press(character.Button.name, "Punish", "Done", "OK");
    }
}
