/*
 * Drives the seer's nightly check. A target comes from the published choice or from SelectSeen.
 * Morning logs the check and stores the verdict from the target role's Seen. OnPublished turns
 * that stored verdict into a CheckResult and appends it to SelectedHistory. SelectSeen is static
 * and takes the history as a parameter, so it can run for any character. See checks a role type's
 * text verdict against Seen.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Seer : Role
{
    /// <summary>
    /// Verdict from the last Morning; OnPublished reads it, so publishing before Morning reports a
    /// stale or default false value.
    /// </summary>
    bool seeResult;

    public List<Character> SeeTargets { get; private set; }

    public List<CheckResult> SelectedHistory = new List<CheckResult>();
 
    internal override string NameInShort { get { return "占"; } }

    public override void Twilight()
    {
        if (PublishedSelectedCharacter == null)
        {
            // Fills the hidden choice only when nothing was published, so a published choice takes
            // precedence here.
            HiddenSelectedCharacter = SelectSeen(Self, SelectedHistory);
        }
    }

    //内部的には朝.
    public override void Morning()
    {
        //選択していない場合は適当に選択させる.
        if (SelectedCharacter == null)
        {
            HiddenSelectedCharacter = SelectSeen(Self, SelectedHistory);
        }

        StageController.AddHistory(Self.NameWithRole + "が" + SelectedCharacter.NameWithRole + "の占いを行いました。");

        seeResult = SelectedCharacter.Role.Seen(Self);
    }

    protected override void OnPublished()
    {
        if (SelectedCharacter != null)
        {
            PublishResult = new CheckResult()
            {
                Target = SelectedCharacter,
                IsWerewolf = seeResult
            };

            SelectedHistory.Add(PublishResult);
        }
        else
        {
            PublishResult = null;
        }
    }

    public static Character SelectSeen(Character self, List<CheckResult> selectedHistory)
    {
        List<Character> aliveCharacters = StageController.Singleton.AlivesInAppearance;
        // Candidates start as the alive characters other than this seer and the play character;
        // earlier targets and the punished character are then dropped.
        List<Character> targets = aliveCharacters.FindAll(c => c != self && c != StageController.Singleton.PlayCharacter);
        foreach(CheckResult history in selectedHistory)
        {
            if (targets.Contains(history.Target))
            {
                targets.Remove(history.Target);
            }
        }

        targets.Remove(StageController.Singleton.PunishedCharacter);

        // Ignore filters only for role types whose HasNoLier is true, removing characters who
        // claim those roles.
        targets = Ignore(RoleType.Seer, targets);
        targets = Ignore(RoleType.Shaman, targets);
        targets = Ignore(RoleType.Knight, targets);
        targets = Ignore(RoleType.Freemason, targets);
        targets = Ignore(RoleType.Cat, targets);

        if (targets.Count > 0)
        {
            return targets.GetRandom();
        }
        // With no candidate left, any alive character may be picked, including ones excluded
        // above.
        return aliveCharacters.GetRandom();
    }

    private static List<Character> Ignore(RoleType type, List<Character> targets)
    {
        if (type.HasNoLier)
        {
            return targets.FindAll(c => c.SelfStyledRoleType != type);
        }
        return targets;
    }

    public override RoleType GetRoleType()
    {
        return RoleType.Seer;
    }

    public override bool SelfStyledAsSeer()
    {
        return true;
    }

    public override List<CheckResult> GetSelectedHistory()
    {
        return SelectedHistory;
    }




    public static string See(Character character)
    {
        string seeResult = character.RoleType.IsWerewolfAsSeerStr;

        StageController.Singleton.AddMessage(character.Name + "の占い結果は" + seeResult + "です。");

        string result = character.Role.Seen(character) ? "●" : "〇";
        // The role type's text verdict must match the symbol derived from Seen; a mismatch throws
        // rather than returning an inconsistent result.
        if (seeResult != result)
        {
            throw new System.InvalidOperationException(seeResult + "と" + result + "が一致しません");
        }
        return result;
    }
}
