/*
 * Runs the medium's check on the character punished that day. MidNight selects the punished
 * character and logs it. OnPublished builds a CheckResult from that character's role type and adds
 * it to SelectedHistory.
 */
using System.Collections.Generic;
using UnityEngine;

public class Shaman : Role
{
    public List<CheckResult> SelectedHistory = new List<CheckResult>();
    internal override string NameInShort { get { return "霊"; } }

    public override RoleType GetRoleType()
    {
        return RoleType.Shaman;
    }

    public override void MidNight()
    {
        Character punished = StageController.Singleton.PunishedCharacter;
        if (punished != null)
        {
            StageController.AddHistory(Self.NameWithRole + "が" + punished.NameWithRole + "の霊媒を行いました。");
            HiddenSelectedCharacter = punished;
        }
    }

    //内部的には朝
    protected override void OnPublished()
    {
        // When nothing is selected, PublishResult is cleared and the history is not extended.
        if (SelectedCharacter != null)
        {
            PublishResult = new CheckResult()
            {
                Target = SelectedCharacter,
                IsWerewolf = SelectedCharacter.RoleType.IsWerewolfAsShaman
            };

            SelectedHistory.Add(PublishResult);
        }
        else
        {
            PublishResult = null;
        }
    }

    public override bool SelfStyledAsShaman()
    {
        return true;
    }

    public override List<CheckResult> GetSelectedHistory()
    {
        return SelectedHistory;
    }




}
