/*
 * Checks the werewolf rules directly against a stage the game has set up. Most tests start an
 * event, rewrite statuses with SetStatus or by direct assignment, then call the static judges, the
 * role night and bite hooks or the publishing methods and check what they return. Because Judge
 * and the other checks read the stage's current characters, each assertion reflects every status
 * change made before it. The last test instead round-trips a player and the stage data through
 * their saves.
 */
using System.Linq;
using Xunit;

/// <summary>The werewolf rules the stages rest on, on a stage the game has set up.</summary>
public class RuleTests : GameTest
{
    private static void SetStatus(CharacterStatus status, System.Predicate<Character> match)
    {
        // Every character the predicate matches is set, so a test can build any end position
        // without playing days.
        foreach (var c in Stage.CharactersOnStage.FindAll(match)) c.Status = status;
    }

    [Fact]
    public void TheJudgeDecidesCitizenWerewolfFoxAndWipeOutEndings()
    {
        StartEvent("TutorialHamlet", "tutorial06", "rinnnosuke");
        SetStatus(CharacterStatus.Alive, c => true);
        Assert.Null(Citizen.Judge());
        Assert.Null(Werewolf.Judge());

        // With all wolves killed Citizen.Judge returns a citizen win, which Fox.Judge turns into a
        // fox win while a fox lives; once the foxes are punished the citizen win passes through.
        SetStatus(CharacterStatus.Killed, c => c.RoleType == RoleType.Werewolf);
        Assert.Same(StageResult.CitizenWin, Citizen.Judge());
        Assert.Same(StageResult.FoxWin, Fox.Judge(StageResult.CitizenWin));
        SetStatus(CharacterStatus.Punished, c => Fox.HasRole(c));
        Assert.Same(StageResult.CitizenWin, Fox.Judge(StageResult.CitizenWin));

        // Wolves are alive again and every non-citizen is dead, which gives no result while
        // citizens remain. Once each citizen other than the play character is killed silently,
        // Werewolf.Judge returns a wolf win even though the play character is alive.
        SetStatus(CharacterStatus.Alive, c => c.RoleType == RoleType.Werewolf);
        SetStatus(CharacterStatus.Killed, c => c.RoleType != RoleType.Werewolf && c.RoleType != RoleType.Citizen);
        Assert.Null(Werewolf.Judge());
        SetStatus(CharacterStatus.KilledSilently, c => c.RoleType == RoleType.Citizen && c != Stage.PlayCharacter);
        Assert.Same(StageResult.WerewolfWin, Werewolf.Judge());

        // With everyone killed, Citizen.Judge returns WipeOut.
        SetStatus(CharacterStatus.Killed, c => true);
        Assert.Same(StageResult.WipeOut, Citizen.Judge());
    }

    [Fact]
    public void ChensLunaticBakenekoTakesTheCitizensWinOnly()
    {
        StartEvent("ChenHamlet", "st11", "reimu");
        Assert.False(RoleType.Bakeneko.IsAlly);
        // The hamlet's Judge swaps only a citizen win for the bakeneko win while the bakeneko
        // lives and passes a wolf win through; a punished bakeneko leaves the citizen win as it
        // is.
        var hamlet = StageSaveData.CurrentHamlet;
        Find(RoleType.Bakeneko).Status = CharacterStatus.Alive;
        Assert.Same(StageResult.BakenekoWin, hamlet.Judge(StageResult.CitizenWin));
        Assert.Same(StageResult.WerewolfWin, hamlet.Judge(StageResult.WerewolfWin));
        Find(RoleType.Bakeneko).Status = CharacterStatus.Punished;
        Assert.Same(StageResult.CitizenWin, hamlet.Judge(StageResult.CitizenWin));
    }

    [Fact]
    public void BitesKillUnlessGuardedAndSpareWolvesAndFoxes()
    {
        StartEvent("TutorialHamlet", "tutorial06", "rinnnosuke");
        SetStatus(CharacterStatus.Alive, c => true);
        var wolf = Find(RoleType.Werewolf);
        var citizens = Stage.CharactersOnStage.FindAll(c => c.RoleType == RoleType.Citizen && c != Stage.PlayCharacter);

        var knight = Find(RoleType.Knight);
        // The knight's Night on the chosen citizen defends it, so Bitten returns false and the
        // citizen lives; an unguarded citizen's Bitten returns true and leaves it KilledSilently.
        knight.Role.PublishedSelectedCharacter = citizens[0];
        knight.Role.Night();
        Assert.True(citizens[0].IsDefenced);
        Assert.False(citizens[0].Role.Bitten(wolf));
        Assert.False(citizens[0].Status.IsDead);

        Assert.True(citizens[1].Role.Bitten(wolf));
        Assert.Same(CharacterStatus.KilledSilently, citizens[1].Status);
        // Both a fox and a second wolf refuse the bite.
        Assert.False(Find(RoleType.Fox).Role.Bitten(wolf));
        Assert.False(Find(c => c.RoleType == RoleType.Werewolf && c != wolf).Role.Bitten(wolf));

        // SelectBittenCharacter returns the aimed character and resets AimedCharacter to null, so
        // the aim is used up by the call.
        Werewolf.AimedCharacter = citizens[2];
        Assert.Same(citizens[2], Werewolf.SelectBittenCharacter());
        Assert.Null(Werewolf.AimedCharacter);
    }

    [Fact]
    public void APunishedCatCursesSomeoneAndABittenCatCursesTheWolf()
    {
        StartEvent("TutorialHamlet", "tutorial07", "rinnnosuke");
        SetStatus(CharacterStatus.Alive, c => true);
        var cat = Find(RoleType.Cat);
        var catCount = Stage.CatCount;
        Stage.Punish(cat);
        // Punishing a cat lowers the cat count by one and kills exactly one character silently,
        // with the curse message shown.
        Assert.Equal(catCount - 1, Stage.CatCount);
        Assert.Single(Stage.CharactersOnStage, c => c.Status == CharacterStatus.KilledSilently);
        Assert.Contains("が猫又の呪いを受けて脱落しました。", Stage.ResultText.text);

        var bitten = (Cat)cat.Role;
        // The cat is revived and bitten; the bite returns true and leaves both the cat and the
        // biting wolf dead.
        cat.Status = CharacterStatus.Alive;
        var wolf = Find(c => c.RoleType == RoleType.Werewolf && !c.Status.IsDead);
        Assert.True(bitten.Bitten(wolf));
        Assert.True(cat.Status.IsDead);
        Assert.True(wolf.Status.IsDead);
    }

    [Fact]
    public void TheSeerSeesWolvesAndCursesFoxesAndTheShamanSeesThePunished()
    {
        StartEvent("TutorialHamlet", "tutorial06", "rinnnosuke");
        SetStatus(CharacterStatus.Alive, c => true);
        var wolf = Find(RoleType.Werewolf);
        var fox = Find(RoleType.Fox);
        // See gives the filled mark for a wolf and the hollow one for a citizen or a fox, and
        // seeing the fox kills it.
        Assert.Equal("●", Seer.See(wolf));
        Assert.Equal("〇", Seer.See(Find(RoleType.Citizen)));
        Assert.Equal("〇", Seer.See(fox));
        Assert.True(fox.Status.IsDead);

        var shaman = Find(RoleType.Shaman);
        // The shaman needs the punished character set, then MidNight before Publish, for its
        // result to name that character as a wolf.
        Stage.SetPunishedCharacter(wolf);
        shaman.Role.MidNight();
        shaman.Role.Publish();
        Assert.Same(wolf, shaman.Role.PublishResult.Target);
        Assert.True(shaman.Role.PublishResult.IsWerewolf);
    }

    [Fact]
    public void FakeSeersClearThePlayerAndRepeatTheirEarlierResults()
    {
        StartEvent("TutorialHamlet", "tutorial04", "rinnnosuke");
        SetStatus(CharacterStatus.Alive, c => true);
        // The player's seer coming out leaves the psycho claiming seer too, and the wolf is given
        // the claim by hand.
        Press("ComingOut", "SeerCO");
        var psycho = Find(RoleType.Psycho);
        Assert.Same(RoleType.Seer, psycho.SelfStyledRoleType);

        var wolf = Find(RoleType.Werewolf);
        wolf.SetSelfStyledRole(RoleType.Seer);
        var target = Find(c => c.RoleType == RoleType.Citizen && c != Stage.PlayCharacter);
        foreach (var liar in new[] { psycho, wolf })
        {
            // For each liar, Morning is called and then Publish three times: the play character is
            // reported as not a wolf, the target's second result repeats its first, and the
            // history grows by one entry for each Publish.
            liar.Role.Morning();
            var published = liar.Role.GetSelectedHistory().Count;
            liar.Role.PublishedSelectedCharacter = Stage.PlayCharacter;
            liar.Role.Publish();
            Assert.False(liar.Role.PublishResult.IsWerewolf);

            liar.Role.PublishedSelectedCharacter = target;
            liar.Role.Publish();
            var first = liar.Role.PublishResult.IsWerewolf;
            liar.Role.Publish();
            Assert.Equal(first, liar.Role.PublishResult.IsWerewolf);
            Assert.Equal(published + 3, liar.Role.GetSelectedHistory().Count);
        }
    }

    [Fact]
    public void PlayersAndStageDataAreSavedAndLoadedByTheirFields()
    {
        var reimu = PlayerData("reimu").Player;
        reimu.SkillPoint = 1234;
        reimu.GottenSkills.AddRange(new[] { 1, 11, 102 });
        reimu.Life = 1;
        reimu.Power = 3;
        reimu.Save();
        // Clearing the cached player data makes the next read build a new object from the saved
        // fields, and NotSame checks that it is a new object.
        PlayerData("reimu").Clear();

        var loaded = PlayerData("reimu").Player;
        Assert.NotSame(reimu, loaded);
        Assert.Equal(1234, loaded.SkillPoint);
        Assert.Equal(new[] { 1, 11, 102 }, loaded.GottenSkills);
        Assert.Equal(1, loaded.Life);
        Assert.Equal(3, loaded.Power);
        Assert.Equal(3, loaded.LifeMax);
        Assert.Equal(10, loaded.PowerInit);
        Assert.True(loaded.Spells.Find(s => s.Id == 102).Gotten);

        StageSaveData.CurrentPlayer = loaded;
        // Init in practice mode on Keine puts the event at st01Before; after saving and loading
        // through SaveManager, the hamlet key, player key, event, practice flag and score must all
        // come back.
        StageSaveData.Init(UnityEngine.GameObject.Find("KeineHamlet").GetComponent<Hamlet>(), true);
        StageSaveData.Instance.TotalScore = 42;
        StageSaveData.Save();
        var stage = SaveManager.Load<StageSaveData>();
        Assert.Equal("KeineHamlet", stage.HamletKey);
        Assert.Equal("reimu", stage.PlayerKey);
        Assert.Equal("st01Before", stage.EventId);
        Assert.True(stage.IsPractice);
        Assert.Equal(42, stage.TotalScore);
    }
}
