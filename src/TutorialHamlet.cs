/*
 * Defines the tutorial hamlet: its game-master profile, a fixed chain of event flows from the
 * prologue through ten tutorial stages to a clear event, and the stage setup for each tutorial
 * stage id. The flows link by id: in the three-argument entries the third argument, and in the
 * two-argument entries the second, is the id of the next entry, and a null next id ends the chain.
 * GetStage turns the stage ids used in that chain into Stage objects. InitSkillTutorial separately
 * sets up and saves a preset player.
 */
using System.Collections.Generic;
using UnityEngine;

public class TutorialHamlet : Hamlet
{
    public PlayerData player;

    /// <summary>
    /// Given only to stage 10. Its Initialize sets both the current player's Power and PowerMax to
    /// 99, so that stage starts at full power.
    /// </summary>
    private GmSpell spell = new GmSpell
    {
        Name = "香霖堂の大売出し",
        Description = "Powerが最大の状態でステージが開始される。\r\nスペルの試し打ちに最適。",
        Initialize = () =>
        {
            StageSaveData.CurrentPlayer.Power = 99;
            StageSaveData.CurrentPlayer.PowerMax = 99;
        },
    };

    public override bool IsTutorial()
    {
        // Overrides the base check so that callers treat this hamlet as the tutorial.
        return true;
    }

    public override void Init()
    {
        // Init only fills the profile strings and does not touch the flows or stages.
        GmName = "霖之助";
        GmFullName = "森 近 霖 之 助";
        GmEngName = "Rinnosuke Morichika";
        GmRace = "人妖（人間と妖怪のハーフ）";
        GmSkill = "道具の名前と用途が判る程度の能力";
        GmAlias = "動かない古道具屋";
        GmDescription = "古道具屋「香霖堂」の店主。商売人というより趣味人。魔理沙は恩師の娘にあたり、古い付き合い。";
    }

    /// <summary>
    /// GetFirstEventId returns this field as it is, and nothing in this class assigns it, so the
    /// starting flow comes from whatever sets the field.
    /// </summary>
    public string FirstEventId;

    public override List<EventFlow> GetEventFlows()
    {
        return eventFlows;
    }

    /// <summary>
    /// Static, so every instance shares one list, and GetEventFlows returns that same object. A
    /// change such as the results screen clearing a NextId stays in effect for later reads. stClear
    /// carries UnlockEventName, which makes the results screen move on to the tutorialClear talk.
    /// </summary>
    private static List<EventFlow> eventFlows = new List<EventFlow>
    {
        new EventFlow("prologue",  "Talk", "tutorial01Before", "はじめての人狼", "tutorial01"),
        new EventFlow("tutorial01Before","Talk", "description01"),
        new EventFlow("description01", "Description", "tutorial01"),
        new EventFlow("tutorial01", "tutorial02Before"),

        new EventFlow("tutorial02Before", "Talk", "tutorial02", "騎士の導入"),
        new EventFlow("tutorial02", "tutorial03Before"),

        new EventFlow("tutorial03Before", "Talk", "tutorial03", "霊媒師の導入"),
        new EventFlow("tutorial03","tutorial04Before"),

        new EventFlow("tutorial04Before","Talk", "tutorial04", "狂人の導入"),
        new EventFlow("tutorial04","tutorial05Before"),

        new EventFlow("tutorial05Before","Talk", "tutorial05", "共鳴者の導入"),
        new EventFlow("tutorial05","tutorial06Before"),

        new EventFlow("tutorial06Before","Talk", "tutorial06", "狐の導入"),
        new EventFlow("tutorial06","tutorial07Before"),

        new EventFlow("tutorial07Before","Talk", "tutorial07", "猫又の導入"),
        new EventFlow("tutorial07","tutorial08Before"),


        new EventFlow("tutorial08Before","Talk", "tutorial08", "行動順のまとめ"),
        new EventFlow("tutorial08","tutorial09Before"),

        new EventFlow("tutorial09Before","Talk", "tutorial09", "卒業試験"),
        new EventFlow("tutorial09","tutorial10Before"){ BgmName = "Unlock"},

        new EventFlow("tutorial10Before","Talk", "description02", "スペルの使い方", "tutorial10"),
        new EventFlow("description02", "Description", "tutorial10"),

        new EventFlow("tutorial10", "tutorialEnding"),
        new EventFlow("tutorialEnding", "Talk", "stClear"),
        new EventFlow("stClear", "Share", null){UnlockEventName = "tutorialClear"},
        new EventFlow("tutorialClear","Talk", null){ BgmName = "Unlock"},
    };


    public override string GetFirstEventId()
    {
        return FirstEventId;
    }

    public override Stage GetStage(string id)
    {
        // The arguments are the stage number, an optional spell, a count and a comma-separated
        // role list. In every case the count equals the number of list entries: tutorial05 has 13
        // entries and the count 13.
        switch (id)
        {
            case "tutorial01":
                return new Stage(this, 1, null, 5, 
                                 "村,村,村,占,狼");
            case "tutorial02":
                return new Stage(this, 2, null, 7, 
                                "村,村,村,村,騎,占,狼");
            case "tutorial03":
                return new Stage(this, 3, null, 9, 
                                 "村,村,村,村,占,占,霊,狼,狼2");
            case "tutorial04":
                return new Stage(this, 4, null, 11, 
                                 "村,村,村,村,村,騎,占,霊,狂,狼1,狼3");
            case "tutorial05":
                return new Stage(this, 5, null, 13, 
                                 "村,村,村,村,村,共,共,騎,占,霊,狂1,狼1,狼2");
            case "tutorial06":
                return new Stage(this, 6, null, 15, 
                                 "村,村,村,村,村,村,共,共,騎,占,霊,狂1,狼1,狼2,狐1");
            case "tutorial07":
                return new Stage(this, 7, null, 15, 
                                 "村,村,村,村,共,共,騎,占,霊,猫,狂1,狼1,狼2,狼3,狐1");
            case "tutorial08":
                return new Stage(this, 8, null, 16, 
                                 "村,村,村,共,共,騎,占,占,霊,猫,狂1,狂2,狼1,狼2,狼4,狐1");
            case "tutorial09":
                return new Stage(this, 9, null, 16, 
                                 "村,共,共,騎,占,占,霊,猫,狂1,狂2,狼2,狼3,狼3,狼4,狐2,狐2");
            case "tutorial10":
                return new Stage(this, 10, spell, 9, 
                                 "村,村,村,村,占,霊,狼,狼,狐");
        }
        // Any id not listed here returns null, including flow ids such as "tutorial01Before".
        return null;
    }

    /// <summary>
    /// Replaces the current player with the one held by the player field, starts it at 5 lives and
    /// stores the field's name as the save key. It then saves the player and the stage save data,
    /// in that order.
    /// </summary>
    public void InitSkillTutorial()
    {
        StageSaveData.CurrentPlayer = player.Player;
        StageSaveData.CurrentPlayer.Life = 5;
        StageSaveData.Instance.PlayerKey = player.name;
        SaveManager.Save(StageSaveData.CurrentPlayer);
        SaveManager.Save(StageSaveData.Instance);
    }
}
