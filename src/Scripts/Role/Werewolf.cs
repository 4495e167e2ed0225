/*
 * Werewolf picks the nightly bite target, shapes its own claim odds, and checks the wolf win
 * condition. SelectBittenCharacter uses a one-shot forced target if one is set, otherwise
 * GetBittenCharacter. It then records the choice in a static bite tally that later calls use to
 * make repeat targets less likely. GetBittenCharacter removes protected and guarded characters
 * from the candidates, then tries claimed knights, seers, shamans and freemasons in order with
 * falling odds. If none of those is picked, it draws at random from the remaining candidates.
 */
using System.Collections.Generic;
using UnityEngine;

public class Werewolf : Psycho
{
    /// <summary>
    /// Set from outside, consumed by the next SelectBittenCharacter call and then cleared, so it
    /// applies to one night only.
    /// </summary>
    public static Character AimedCharacter { get; set; }

    //人狼.
    internal override string NameInShort { get { return "狼"; } }

    public override RoleType GetRoleType()
    {
        return RoleType.Werewolf;
    }

    /// <summary>
    /// Wolves cannot be bitten, and false tells the caller the bite failed.
    /// </summary>
    public override bool Bitten(Character wolf)
    {
        StageController.AddHistory(Self.NameWithRole + "は人狼の襲撃を受けません。");
        return false;
    }

    //まぜまぜ超え回避.
    protected override int DisguiseRateDiff(RoleType type)
    {
        int value = 0;

        //人狼多い場合、目立ちたくないので差を縮める.
        List<Character> werewolfs = StageController.Singleton.CharactersOnStage
            .FindAll(c => c.HasRole(RoleType.Werewolf) && c.SelfStyledRoleType != null);
        // Each wolf that has claimed any role lowers the rate by 5, and each that claimed this
        // same type lowers it by another 5. For example, three claiming wolves with two of them
        // claiming Seer give -15 + -10 = -25 for Seer.
        value += (werewolfs.Count) * -5;

        value += werewolfs.FindAll(c => c.SelfStyledRoleType == type).Count * -5;

        return value;
    }

    //人狼の頑張りパート.
    static Dictionary<Character, int> biteHistory = new Dictionary<Character, int>();
    public static Character SelectBittenCharacter()
    {
        Character result;
        if (AimedCharacter != null)
        {
            result = AimedCharacter;
            StageController.AddHistory("不思議な力で人狼の狙いが" + result.NameWithRole + "に向けられました。");
            AimedCharacter = null;
        }
        else
        {
            List<Character> characters = StageController.Singleton.AlivesInAppearance;
            result = GetBittenCharacter(characters);
        }

        // Null only when GetBittenCharacter's final fallback finds no non-wolf, and then nothing
        // is recorded.
        if (result == null)
        {
            return null;
        }

        //噛み記録.
        if (biteHistory.ContainsKey(result))
        {
            biteHistory[result]++;
        }
        else
        {
            biteHistory.Add(result, 1);
        }
        return result;
    }

    static Character GetBittenCharacter(List<Character> all)
    {
        List<Character> targets = all.FindAll(
            c => !c.RoleType.IsOutOfBitten
            && c.SelfStyledRoleType != RoleType.Cat
            );

        // Targets publicly named by any knight claimant are dropped, on the assumption that they
        // are guarded.
        List<Character> knights = all.FindAll(c => c.SelfStyledRoleType == RoleType.Knight);
        foreach (Character knight in knights)
        {
            if (knight.Role.PublishedSelectedCharacter != null)
            {
                targets.Remove(knight.Role.PublishedSelectedCharacter);
            }
        }

        foreach (Character bitten in biteHistory.Keys)
        {
            if (targets.Contains(bitten))
            {
                // The chance grows 33 per recorded bite, so a character bitten twice passes 66.
                int value = 33 * biteHistory[bitten];
                if (Util.Rand(value))
                {
                    targets.Remove(bitten);
                }
            }
        }

        Character selected;
        int knightRate;
        // knightRate is the base chance for the role-claim picks below. It is 80 with no knight in
        // play or no live unused knight claimant, and otherwise 10 + 5 × DayNum, for example 30 on
        // day 4.
        if (StageController.Singleton.Count(RoleType.Knight) > 0)
        {
            if (RoleType.Knight.IsComingOuted())
            {
                //まだ生存かつ自称騎士.
                if (StageController.Singleton.AlivesInAppearance.Find(c =>
                c.Role.PublishedSelectedCharacter == null
                && !c.HasRole(RoleType.Werewolf)
                && c.SelfStyledRoleType == RoleType.Knight
                && !c.Status.IsDead
                ) != null)
                {
                    // A live knight claimant who has not yet published a guard is tried first at
                    // 80.
                    selected = RoleType.Knight.Select(targets, 80);
                    if (selected != null)
                    {
                        return selected;
                    }

                    knightRate = 10 + StageController.Singleton.DayNum * 5;
                }
                else
                {
                    knightRate = 80;
                }
            }
            else
            {
                knightRate = 10 + StageController.Singleton.DayNum * 5;
            }
        }
        else
        {
            knightRate = 80;
        }

        int seerNum = all.FindAll(c => c.HasRole(RoleType.Werewolf) && c.SelfStyledRoleType == RoleType.Seer).Count;
        // Wolves that fake-claim Seer divide the odds. With knightRate 80 and one such wolf, the
        // chance is 40.
        selected = RoleType.Seer.Select(targets, knightRate / (seerNum + 1));
        if (selected != null)
        {
            return selected;
        }

        // Low rates get a 10-point boost before the shaman and freemason picks.
        if (knightRate < 50) knightRate += 10;

        int shamanNum = all.FindAll(c => c.HasRole(RoleType.Werewolf) && c.SelfStyledRoleType == RoleType.Shaman).Count;
        selected = RoleType.Shaman.Select(targets, knightRate / (shamanNum + 1));
        if (selected != null)
        {
            return selected;
        }

        // Freemasons are only targeted when no wolf is posing as one, at knightRate + 20.
        if (all.Find(c => c.HasRole(RoleType.Werewolf) && c.SelfStyledRoleType == RoleType.Freemason) == null)
        {
            selected = RoleType.Freemason.Select(targets, knightRate + 20);
            if (selected != null)
            {
                return selected;
            }
        }

        // Anyone any claimed seer has called a werewolf is removed from the candidates.
        List<Character> seers = all.FindAll(c => c.SelfStyledRoleType == RoleType.Seer);
        foreach (Character seer in seers)
        {
            foreach (CheckResult history in seer.Role.GetSelectedHistory())
            {
                if (history.IsWerewolf == true)
                {
                    if (targets.Contains(history.Target))
                    {
                        targets.Remove(history.Target);
                    }
                }
            }
        }

        // A non-wolf seer claimant's "not werewolf" targets that are still candidates get a second
        // entry, which doubles their weight in GetRandom.
        List<Character> liers = all.FindAll(c => c.SelfStyledRoleType == RoleType.Seer && !c.HasRole(RoleType.Werewolf));
        foreach (Character lier in liers)
        {
            foreach (CheckResult history in lier.Role.GetSelectedHistory())
            {
                if (history.IsWerewolf == false)
                {
                    if (targets.Contains(history.Target))
                    {
                        targets.Add(history.Target);
                    }
                }
            }
        }

        if (targets.Count > 0)
        {
            return targets.GetRandom();
        }
        Debug.Log("There is no candidates for bite.");
        // Falls back to any non-wolf from the full list, even protected ones.
        return all.FindRandom(c => !c.HasRole(RoleType.Werewolf));
    }

    protected override CheckResult InventResultAtRandam()
    {
        if (SelectedCharacter.HasRole(RoleType.Werewolf))
        {
            // A lower argument is passed when the selected character is a fellow wolf.
            return InventResultAtRandam(20);
        }
        return InventResultAtRandam(40);
    }

    public static StageResult Judge()
    {
        int werewolfNum = StageController.Singleton.Alives.FindAll(c => c.HasRole(RoleType.Werewolf)).Count;
        int citizenNum = StageController.Singleton.CitizenCount;

        StageController.AddHistory("村人は" + citizenNum + "人、人狼は" + werewolfNum + "人残っています。");
        // Wolves win once they equal or outnumber citizens, for example 2 against 2. Null means
        // the game goes on.
        if (werewolfNum >= citizenNum)
        {
            return StageResult.WerewolfWin;
        }
        return null;
    }
}
