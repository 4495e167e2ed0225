/*
 * Plays one hamlet-specific rule per test, each starting an event through GameTest.StartEvent,
 * which reloads Menu when needed, builds StageSaveData and runs the event flow. Each test then
 * presses buttons or taps through scenes and checks the stage controller, role objects and
 * rendered Screen text. The base constructor resets PlayerPrefs, player data and the static role
 * state, so no test depends on another having run.
 */
using System.Linq;
using Xunit;

/// <summary>Each hamlet's own rule, played through its stages.</summary>
public class HamletTests : GameTest
{
    [Fact]
    public void KeineHidesAllButTheLatestResultOfAnEarlierComingOut()
    {
        StartEvent("KeineHamlet", "st02", "reimu");
        Press("ComingOut", "SeerCO");
        Punish(Find(RoleType.Citizen));

        // After the coming out and one punished day, the living seer's selected history must hold
        // exactly two entries.
        var seer = Find(c => c.RoleType == RoleType.Seer && !c.Status.IsDead);
        var history = seer.Role.GetSelectedHistory();
        Assert.Equal(2, history.Count);
        Press(seer.Button.name);
        // The expected panel text is built from that same history, so the random targets need no
        // hard-coding: the earlier entry shows its target name with "？" in place of a result, and
        // only the latest entry shows its status.
        Assert.Contains("占い履歴：" + System.Environment.NewLine + history[0].Target.Name + "？ " + history[1].Status, Screen);
    }

    [Fact]
    public void RansSenkoLightsFoxFireOnOneOfTheOthersAtTheStart()
    {
        StartEvent("RanHamlet", "st01", "reimu");
        // Assert.Single both finds and requires exactly one fox-fired character, and that one must
        // not hold a fox role.
        var fired = Assert.Single(Stage.CharactersOnStage, c => c.IsFoxFired);
        Assert.False(Fox.HasRole(fired));
        Assert.Contains(fired.NameWithRole + "に狐火を灯しました。", Stage.ResultText.text);
    }

    [Fact]
    public void ChensPunishedBakenekoCursesSomeoneWithTheMessageOfABite()
    {
        StartEvent("ChenHamlet", "st01", "reimu");
        var bakeneko = Find(RoleType.Bakeneko);
        Punish(bakeneko);
        Assert.Contains(bakeneko.NameWithRole + "が処刑されたため、呪いが発動します。", Stage.ResultText.text);
        // The curse's victim is reported with the same found-dead message that a night bite
        // produces in JobTests, and the text passed to DoesNotContain must not show.
        Assert.Contains("が無残な姿で発見されました。", Screen);
        Assert.DoesNotContain("猫又に食べられた", Screen);
    }

    [Fact]
    public void AlicesHardDollsTurnToTheWolvesWhenOneIsPunished()
    {
        StartEvent("AliceHamlet", "st06", "reimu");
        // RoleType.Doll is a shared role type, so its flags are read before and after the
        // punishment; the punishment must flip IsOutOfBitten and leave the type no longer an ally.
        Assert.False(RoleType.Doll.IsOutOfBitten);
        Punish(Find(RoleType.Doll));
        Assert.True(RoleType.Doll.IsOutOfBitten);
        Assert.False(RoleType.Doll.IsAlly);
    }

    [Fact]
    public void RumiaHidesTheLastRoleOfTheFormation()
    {
        StartEvent("RumiaHamlet", "st01", "reimu");
        var formation = Stage.CurrentStage.GetFormationString();
        // The last character of the formation string is swapped for a block, e.g. "村村村占狼" would be
        // shown as "村村村占■".
        Assert.Equal(formation.Substring(0, formation.Length - 1) + "■", Stage.FormationText.text);
    }

    [Fact]
    public void TheTutorialsSpellLessonIsPlayedAsReimuWithFullPower()
    {
        StartEvent("TutorialHamlet", "tutorial10Before", "rinnnosuke");
        Assert.Contains("スペルの使い方", Screen);
        TapUntil("Description");
        TapUntil("Main");

        // Although the event started as rinnnosuke, after the talk and description scenes the
        // current player and the save key are Reimu's.
        Assert.IsType<Reimu>(CurrentPlayer);
        Assert.Equal("reimu", StageSaveData.Instance.PlayerKey);
        Assert.Contains("Power 99 / 99", Screen);
        var target = Find(RoleType.Citizen);
        Press(Stage.PlayCharacter.Button.name, "SelectSpell", "SpellPanel", "OK", target.Button.name);
        // The cast drops power from 99 to 94 and sets the target's defence flag.
        Assert.Contains("Power 94 / 99", Screen);
        Assert.True(target.IsDefenced);
    }

    [Fact]
    public void ClearingTheTutorialOpensTheMainPlayersAndTheirFirstHamlet()
    {
        StartEvent("TutorialHamlet", "tutorialEnding", "rinnnosuke");
        // The total score is set directly so that the share screen's high score reads 300.
        StageSaveData.Instance.TotalScore = 300;
        TapUntil("Share");
        Assert.Contains("ハイスコア：　300", Screen);
        Press("Back");
        // Backing out of the share screen moves the event to tutorialClear before the talk leads
        // on to Menu.
        Assert.Equal("tutorialClear", StageSaveData.Instance.EventId);
        TapUntil("Menu");

        Assert.True(OnScreen("Practice") && OnScreen("Skill"));
        Press("Start", "Reimu", "Decide");
        Assert.Contains("宵闇村", Screen);
        Assert.DoesNotContain("初心者村", Screen);
        // Two panel-and-decide pairs pick the hamlet and then its stage, ending in the Talk scene
        // at st01Before.
        Press("HamletPanel", "Decide", "HamletPanel", "Decide");
        Assert.Equal("Talk", Scene);
        Assert.Equal("st01Before", StageSaveData.Instance.EventId);
        Assert.Contains("ルーミア", Screen);
    }
}
