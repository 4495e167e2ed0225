/*
 * Tests each player-facing job from end to end. Most of them start an event with StartEvent, and
 * some first prime saves through SaveManager or a player's fields. Each then presses named buttons
 * through Terminal and checks the scene, StageSaveData, the current player and the rendered
 * screen. Button names and screen strings must match the scenes exactly, because Press fails the
 * test with the screen dump when a name is missing.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>One test a job, driven through the scenes as a player taps them.</summary>
public class JobTests : GameTest
{
    [Fact]
    public void MenuOffersContinuePracticeAndSkillOnlyAfterASaveAndTheTutorial()
    {
        // On a first run, after the base constructor has wiped the saves, Start is the only one of
        // these buttons shown.
        Assert.True(OnScreen("Start"));
        Assert.False(OnScreen("Continue") || OnScreen("Practice") || OnScreen("Skill"));

        // A tutorial total score together with a saved StageSaveData, followed by a Menu reload,
        // is what brings up the three extra buttons and the notice quoted below.
        SaveManager.UpdateScore("TutorialHamletTotal", 100);
        SaveManager.Save(new StageSaveData());
        LoadMenu();

        Assert.True(OnScreen("Continue") && OnScreen("Practice") && OnScreen("Skill"));
        Assert.Contains("オートセーブされた中断データは削除されます", Screen);

        LoadMenu();
        // Collects each log condition raised by the single Debug.Log on the threaded callback. The
        // expected list is six formatted echoes followed by the raw message, so any change in how
        // many log handlers survive Menu reloads changes the count.
        var logged = new List<string>();
        Application.LogCallback record = (condition, stackTrace, type) => logged.Add(condition);
        Application.logMessageReceivedThreaded += record;
        Debug.Log("ping");
        Application.logMessageReceivedThreaded -= record;
        // The kept controller and this Menu's own each echo it once; those of earlier Menus are gone.
        Assert.Equal(Enumerable.Repeat("ping :  : Log", 6).Append("ping"), logged);
    }

    [Fact]
    public void RinnosukeStartsTheTutorialAndItsTalkAndDescriptionLeadToTheFirstStage()
    {
        // Rinnosuke is chosen on the start screen, then the tutorial hamlet and its first stage
        // are each picked with a panel and Decide.
        Press("Start", "Rinnosuke", "Decide");
        Assert.Contains("初心者村", Screen);
        Press("HamletPanel", "Decide");
        Assert.Contains("はじめての人狼", Screen);
        Press("HamletPanel", "Decide");

        Assert.Equal("Talk", Scene);
        Assert.IsType<Rinnnosuke>(CurrentPlayer);
        Assert.Equal("prologue", StageSaveData.Instance.EventId);
        Assert.Contains("香霖堂へようこそ", Screen);

        // The event id moves from prologue to description01 to tutorial01 as the scenes move from
        // Talk to Description to Main.
        TapUntil("Description");
        Assert.Equal("description01", StageSaveData.Instance.EventId);
        TapUntil("Main");
        Assert.Equal("tutorial01", StageSaveData.Instance.EventId);
        Assert.Contains("村村村占狼", Screen);
        Assert.Contains("Player ★★★★★", Screen);
    }

    [Fact]
    public void ADayEndsWithTheConfirmedPunishmentAndTheStageWhenTheWolfIsPunished()
    {
        StartEvent("TutorialHamlet", "tutorial01", "rinnnosuke");
        var wolf = Find(RoleType.Werewolf);
        // Any non-wolf other than the play character serves as the wrong punishment made first.
        var villager = Find(c => c != Stage.PlayCharacter && c.RoleType != RoleType.Werewolf);

        // Done without OK only opens the confirm dialog naming the target; Cancel closes it and
        // the day stays at 1.
        Press(villager.Button.name, "Punish", "Done");
        Assert.Contains("処刑対象：" + villager.Name, Screen);
        Press("Cancel");
        Assert.Equal(1, Stage.DayNum);

        // Done and then OK confirm the punishment, which moves the stage to day 2 with the
        // villager punished and the night's found-dead message shown.
        Press("Done", "OK");
        Assert.Equal(2, Stage.DayNum);
        Assert.Same(CharacterStatus.Punished, villager.Status);
        Assert.Contains(villager.Name + "は処刑されました。", Screen);
        Assert.Contains("が無残な姿で発見されました。", Screen);

        // Punishing the wolf ends the stage and offers the NextStage and History buttons.
        Punish(wolf);
        Assert.True(Stage.IsEnded);
        Assert.Contains("村人の勝利です。", Screen);
        Assert.True(OnScreen("NextStage") && OnScreen("History"));
    }

    [Fact]
    public void TheSeersComingOutShowsInTheDetailsPanelWithItsHistoryAndChosenTarget()
    {
        StartEvent("TutorialHamlet", "tutorial01", "rinnnosuke");
        var seer = Find(RoleType.Seer);
        var wolf = Find(RoleType.Werewolf);

        // After the player's seer coming out, the seer character's self-styled role, its
        // coming-out image and the role type's coming-outed flag are all set.
        Press("ComingOut", "SeerCO");
        Assert.Same(RoleType.Seer, seer.SelfStyledRoleType);
        Assert.True(seer.Button.ComingOutImage.gameObject.activeSelf);
        Assert.True(RoleType.Seer.IsComingOuted());

        Press(seer.Button.name);
        Assert.Contains("占い師CO", Screen);
        Assert.Contains("占い履歴：", Screen);
        // Select on the details panel followed by the wolf's button sets the seer's published
        // target and shows it on screen.
        Press("Select", wolf.Button.name);
        Assert.Same(wolf, seer.Role.PublishedSelectedCharacter);
        Assert.Contains("占い：" + wolf.Name, Screen);
    }

    [Theory]
    [InlineData("reimu", "護衛(")]
    [InlineData("marisa", "占い(")]
    [InlineData("sakuya", "護衛(")]
    [InlineData("youmu", "護衛(")]
    public void EachMainPlayersFirstSpellIsCastOnAChosenTarget(string player, string history)
    {
        StartEvent("KeineHamlet", "st01", player);
        // Power is set to 10 so the cost shows as a plain difference, e.g. a spell costing 5
        // leaves 5; the history must start with the given prefix and the target's short name.
        CurrentPlayer.Power = 10;
        var target = Find(RoleType.Citizen);

        Press(Stage.PlayCharacter.Button.name, "SelectSpell", "SpellPanel", "OK", target.Button.name);

        Assert.Equal(10 - CurrentPlayer.Spells[0].PowerCost, CurrentPlayer.Power);
        Assert.StartsWith(history + target.NameInShort, CurrentPlayer.History);
        Assert.Contains(CurrentPlayer.Spells[0].Name + "を唱えた。", Screen);
    }

    [Fact]
    public void ASpellWithoutATargetIsCastFromThePanel()
    {
        // Skill 302 is saved onto Sakuya and the cached player data is cleared, so StartEvent
        // loads her again with the skill and the second spell panel can be pressed.
        var sakuya = (Sakuya)PlayerData("sakuya").Player;
        sakuya.GottenSkills.Add(302);
        sakuya.Save();
        PlayerData("sakuya").Clear();
        StartEvent("KeineHamlet", "st01", "sakuya");
        CurrentPlayer.Power = 10;

        Press(Stage.PlayCharacter.Button.name, "SelectSpell", "SpellPanel2", "OK");

        // The targetless spell spends all 10 power and defends every character that appears alive.
        Assert.Equal(0, CurrentPlayer.Power);
        Assert.True(Stage.AlivesInAppearance.All(c => c.IsDefenced));
        Assert.Contains("護衛(全体)", CurrentPlayer.History);
    }

    [Fact]
    public void TheGmSpellPanelShowsTheHamletsGmAndSpell()
    {
        StartEvent("KeineHamlet", "st01", "reimu");
        Press("GmSpell");
        Assert.Contains("上 白 沢 慧 音", Screen);
        Assert.Contains("産霊「ファーストピラミッド」", Screen);
        Press("CloseGmSpell");
        Assert.DoesNotContain("上 白 沢 慧 音", Screen);

        // Starting a tutorial stage afterwards shows that it has no GmSpell button.
        StartEvent("TutorialHamlet", "tutorial01", "rinnnosuke");
        Assert.False(OnScreen("GmSpell"));
    }

    [Fact]
    public void AClearedStageGivesSkillPointsAndLeadsToTheNextEvent()
    {
        StartEvent("TutorialHamlet", "tutorial01", "rinnnosuke");
        Punish(Find(RoleType.Werewolf));
        Press("NextStage");
        Assert.Contains("ステージボーナス= +10", Screen);
        // Skill points are the stage bonus of 10 plus the role score of each alive character, e.g.
        // three survivors scoring 5 each give 25.
        var points = 10 + Stage.Alives.Sum(c => c.RoleType.Score);
        Assert.Contains("合計 Skill Point : " + points, Screen);

        Press("Next");
        // Next stores the points on the player and as the stage's score, then moves to the next
        // event's talk.
        Assert.Equal(points, CurrentPlayer.SkillPoint);
        Assert.Equal(points, SaveManager.LoadScore("TutorialHamlet01"));
        Assert.Equal("tutorial02Before", StageSaveData.Instance.EventId);
        Assert.Equal("Talk", Scene);
    }

    [Fact]
    public void ALostStageCostsALifeToContinueAndEndsTheGameWithNone()
    {
        StartEvent("TutorialHamlet", "tutorial01", "rinnnosuke");
        LoseStage();
        // A loss with lives left takes one life, and Continue restarts the same event at day 1.
        Assert.Equal(4, CurrentPlayer.Life);
        Press("Continue");
        Assert.Equal("Main", Scene);
        Assert.Equal("tutorial01", StageSaveData.Instance.EventId);
        Assert.Equal(1, Stage.DayNum);

        // With no life left, a loss deletes the stage save and GameOver returns to Menu.
        CurrentPlayer.Life = 0;
        LoseStage();
        Assert.False(SaveManager.HasSaveData<StageSaveData>());
        Press("GameOver");
        Assert.Equal("Menu", Scene);
    }

    private static void LoseStage()
    {
        while (!Stage.IsEnded) Punish(Find(c => !c.Status.IsDead && c.RoleType != RoleType.Werewolf) ?? Find(RoleType.Werewolf));
        Assert.Contains("人狼の勝利です。", Screen);
    }

    [Fact]
    public void RetiringReturnsToTheTitleKeepingTheSave()
    {
        StartEvent("TutorialHamlet", "tutorial01", "rinnnosuke");
        // Retiring returns to Menu and clears the current player but keeps the save, so Continue
        // rebuilds Rinnnosuke at tutorial01.
        Press("Retire", "OK");
        Assert.Equal("Menu", Scene);
        Assert.Null(StageSaveData.CurrentPlayer);

        Press("Continue");
        Assert.Equal("Main", Scene);
        Assert.Equal("tutorial01", StageSaveData.Instance.EventId);
        Assert.IsType<Rinnnosuke>(CurrentPlayer);
    }

    [Fact]
    public void ClearingAHamletRecordsTheHiScoreAndUnlocksTheNextHamlets()
    {
        // The tutorial score opens Reimu's hamlets; the clear event is started, its score set, and
        // the flow run again so the share scene records 500 under the player and hamlet key.
        SaveManager.UpdateScore("TutorialHamletTotal", 100);
        StartEvent("RumiaHamlet", "stClear", "reimu");
        StageSaveData.Instance.TotalScore = 500;
        LoadController.StartEventFlow();
        FrameLoop.Settle();

        Assert.Equal("Share", Scene);
        Assert.Contains("ハイスコア：　500", Screen);
        Assert.Equal(500, SaveManager.LoadScore("reimu_RumiaHamletTotal"));
        Press("Share");

        Press("Back");
        Assert.Equal("Talk", Scene);
        // Each newly added hamlet is announced on its own talk line, one tap apart, and reaching
        // Menu leaves no stage save behind.
        Assert.Contains("新しく「白沢村」が追加されました。", Screen);
        Terminal.Tap();
        Assert.Contains("新しく「化猫村」が追加されました。", Screen);
        TapUntil("Menu");
        Assert.False(SaveManager.HasSaveData<StageSaveData>());

        Press("Start", "Reimu", "Decide");
        Assert.Contains("白沢村", Screen);
        Assert.DoesNotContain("妖狐村", Screen);
    }

    [Fact]
    public void PracticeOfAClearedStageOffersTheRewardVideoThatDoublesThePoints()
    {
        // Scores for the tutorial and its first stage open practice of that stage, which passes
        // through the Load scene that offers Watch.
        SaveManager.UpdateScore("TutorialHamletTotal", 100);
        SaveManager.UpdateScore("TutorialHamlet01", 100);
        LoadMenu();
        Press("Practice", "Reimu", "Decide", "HamletPanel1", "Decide", "HamletPanel", "Decide");
        Assert.Equal("Load", Scene);
        Press("Watch");
        Assert.Contains("動画が読み込めません", Screen);
        // With no video loaded, Next still leads to Main but the stage is not rewarded.
        Press("Next");
        Assert.Equal("Main", Scene);
        Assert.False(StageSaveData.Instance.IsRewarded);

        StartEvent("TutorialHamlet", "tutorial01", "reimu", true);
        // On the second run the reward flag is set and the flow is rerun; WatchNextVideoForTest
        // lets the video play, and the cleared stage's result then lists the reward as doubled.
        StageSaveData.Instance.RewardAdFlag = true;
        LoadController.StartEventFlow();
        FrameLoop.Settle();
        AdMobManager.Singleton.WatchNextVideoForTest();
        Press("Watch");
        Assert.Contains("霊撃が発動しました", Screen);
        Press("Next");
        Punish(Find(RoleType.Werewolf));
        Press("NextStage");
        Assert.Contains("霊撃　　×2", Screen);
        Press("Next");
        Assert.Equal("Menu", Scene);
    }

    [Fact]
    public void TheSkillScreenTradesSkillPointsForASkill()
    {
        SaveManager.UpdateScore("TutorialHamletTotal", 100);
        var reimu = PlayerData("reimu").Player;
        // 1500 points buy the first skill panel's skill for 1000, which leaves 500; reloading the
        // cleared player data shows skill 1 kept and LifeMax at 3.
        reimu.SkillPoint = 1500;
        reimu.Save();
        LoadMenu();

        Press("Skill");
        Assert.Equal("Skill", Scene);
        Assert.Contains("Skill Point: 1500", Screen);
        Press("SkillPanel1");
        Assert.Contains("消費 Skill Point: 1000", Screen);
        Press("Get");

        Assert.Contains("Skill Point: 500", Screen);
        PlayerData("reimu").Clear();
        var loaded = PlayerData("reimu").Player;
        Assert.Contains(1, loaded.GottenSkills);
        Assert.Equal(3, loaded.LifeMax);
        Press("Back");
        Assert.Equal("Menu", Scene);
    }
}
