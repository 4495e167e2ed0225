/*
 * Defines the Rumia game master, whose stages gain randomly drawn roles and whose spells mask part
 * of the shown formation text during the first days. GetStage builds each stage from a fixed role
 * list plus one pick from each extra pool. Init wires each spell's daily and finish callbacks, and
 * those callbacks call the masking helpers according to StageController's day number.
 * GetFormationString applies the starting mask for the stage's spell, and RebaseRoleFormationText
 * restores the unmasked text. Init must run before a spell is used, because the callbacks are only
 * assigned there.
 */
using UnityEngine;
using System.Collections.Generic;

public class RumiaHamlet : Hamlet
{
    public RumiaHamlet() : base() { }

    // 1日目出現
    private GmSpell spellNormal = new GmSpell
    {
        Name = "闇符「ディマーケイション」",
        Description = "一人分の配役を闇で覆い隠す。\r\n隠された役職は、隠されていない役職のいずれかとなる。\r\n闇は三日目の朝に晴れる。"
    };

    // 1日目出現
    private GmSpell spellHard = new GmSpell
    {
        Name = "夜符「ナイトバード」",
        Description = "二人分の配役を闇で覆い隠す。\r\n隠された役職は、隠されていない役職のいずれかとなる。\r\n一人目の闇は三日目の朝に晴れる。\r\n二人目の闇は四日目の朝に晴れる。"
    };

    // 1日目出現
    private GmSpell spellLunatic = new GmSpell
    {
        Name = "夜符「ミッドナイトバード」",
        Description = "三人分の配役を闇で覆い隠す。\r\n隠された役職は、隠されていない役職のいずれかとなる。\r\n一人目の闇は三日目の朝に晴れる。\r\n二人目の闇は四日目の朝に晴れる。\r\n三人目の闇はステージ終了まで晴れることはない。"
    };

    public override void Init()
    {
        GmName = "ルーミア";
        GmFullName = "ルーミア";
        GmEngName = "Rumia";
        GmRace = "妖怪";
        GmSkill = "闇を操る程度の能力";
        GmAlias = "宵闇の妖怪";
        GmDescription = "松明をも無効化する魔法の闇を操る妖怪。 赤いリボンはお札で、本人も触れない。";

        // Each spell's daily callback follows its own schedule, while all three restore the full
        // text when the spell finishes. For Lunatic, this finish call is the only place the text
        // is unmasked.
        spellNormal.DairyAction = () => { ChangeRoleFormationTextForNormal(); };
        spellNormal.FinishAction = RebaseRoleFormationText;
        spellHard.DairyAction = () => { ChangeRoleFormationTextForHard(); };
        spellHard.FinishAction = RebaseRoleFormationText;
        spellLunatic.DairyAction = () => { ChangeRoleFormationTextForLunatic(); };
        spellLunatic.FinishAction = RebaseRoleFormationText;
    }

    public override List<EventFlow> GetEventFlows()
    {
        return BaseEventFlows;
    }

    public override string GetFirstEventId()
    {
        return "st01Before";
    }

    /// <summary>
    /// Normal stages pass one random pool, Hard stages two and Lunatic stages three, the same
    /// counts of masked characters that GetFormationString uses for each spell. Unknown ids return
    /// null.
    /// </summary>
    public override Stage GetStage(string id)
    {
        switch (id)
        {
            case "st01":
                return GenerateStageAtRandom(1, spellNormal,
                    "村,村,村,騎,占,狼1",
                    "村,村,騎,狼2,狼2,狼6");
            case "st02":
                return GenerateStageAtRandom(2, spellNormal,
                    "村,村,村,村,騎,占,霊,狼2",
                    "村,村,騎,占,霊,狼1,狼1,狼6");
            case "st03":
                return GenerateStageAtRandom(3, spellNormal,
                    "村,村,村,村,騎,占,霊,狂1,狼1,狼3",
                    "村,村,騎,霊,狂2,狼2,狼2,狼6");
            case "st04":
                return GenerateStageAtRandom(4, spellNormal,
                    "村,村,村,村,共,共,騎,占,霊,狂1,狼1,狼2",
                    "村,村,騎,占,霊,狂2,狼3,狼6,狼6");
            case "st05":
                return GenerateStageAtRandom(5, spellNormal,
                    "村,村,村,村,村,共,共,騎,占,霊,狂1,狼1,狼3,狐1",
                    "村,村,騎,占,霊,狂2,狼2,狼2,狼6,狐2");
            case "st06":
                return GenerateStageAtRandom(6, spellHard,
                    "村,村,村,騎,占,霊,狂1,狼1",
                    "村,村,村,騎,占,霊,狂2,狼6",
                    "村,狂3,狼2,狼3,狼4");
            case "st07":
                return GenerateStageAtRandom(7, spellHard,
                    "村,村,村,共,共,騎,占,霊,狂2,狼1,狼2",
                    "村,村,村,村,騎,騎,占,霊,狂2,狼6",
                    "村,狂3,狼3,狼4,狼6");
            case "st08":
                return GenerateStageAtRandom(8, spellHard,
                    "村,村,村,村,共,共,騎,占,霊,狂1,狼1,狼3,狐1",
                    "村,村,村,村,騎,騎,占,霊,狂2,狼6",
                    "村,狂2,狼2,狼4,狼6,狐1,狐2");
            case "st09":
                return GenerateStageAtRandom(9, spellHard,
                    "村,村,村,共,共,騎,占,霊,猫,狂2,狼1,狼2,狐1",
                    "村,村,村,騎,騎,占,霊,霊,猫,狂2,狼6",
                    "村,猫,狂3,狼3,狼4,狼6,狐1,狐2");
            case "st10":
                return GenerateStageAtRandom(10, spellHard,
                    "村,村,村,共,共,騎,占,霊,猫,狂1,狂2,狼1,狼6,狐1",
                    "村,村,村,騎,騎,占,霊,霊,猫,狂2,狼6,狐2",
                    "村,猫,狂3,狼3,狼4,狼6,狐2,狐4");
            case "st11":
                return GenerateStageAtRandom(11, spellLunatic,
                    "村,村,村,騎,占,霊,狼1",
                    "村,村,村,騎,占,霊",
                    "村,狼2,狼3,狼4",
                    "占,狼2,狼3,狼4");
            case "st12":
                return GenerateStageAtRandom(12, spellLunatic,
                    "村,村,共,共,騎,占,霊,狂1,狼1",
                    "村,村,村,村,騎,占,霊",
                    "村,狂3,狼3,狼4,狼6",
                    "村,騎,狼2,狼3,狼4");
            case "st13":
                return GenerateStageAtRandom(13, spellLunatic,
                    "村,村,共,共,騎,占,霊,猫,狂1,狼1,狼4,狐1",
                    "村,村,村,村,騎,騎,占,霊,猫",
                    "村,狂2,狼2,狼3,狼6,狐1,狐2",
                    "村,占,猫,狂2,狼2,狼3,狼6,狐1,狐2");
            case "st14":
                return GenerateStageAtRandom(14, spellLunatic,
                    "村,共,共,騎,占,霊,猫,狂1,狂2,狼1,狼6,狐1,狐2",
                    "村,村,村,騎,騎,占,霊,霊,猫",
                    "村,猫,狂1,狂2,狂3,狼2,狼3,狼4,狐1,狐2",
                    "村,騎,霊,猫,狂1,狂2,狂3,狼2,狼3,狼4,狐1,狐2");
            case "st15":
                return GenerateStageAtRandom(15, spellLunatic,
                    "村,共,共,騎,占,霊,猫,狂1,狂2,狼1,狼6,狐1,狐2",
                    "村,村,村,騎,騎,占,霊,霊,猫,猫,狂2,狼6",
                    "村,猫,狂1,狂2,狂3,狼2,狼3,狼4,狐1,狐2",
                    "村,占,猫,狂1,狂2,狂3,狼2,狼3,狼4,狐1,狐2");
            default:
                return null;
        }
    }

    /// <summary>
    /// Starts from mainFormat and appends one entry taken by GetRandom from each pool, visiting the
    /// pools in the order Shuffle returns. Listing an entry twice gives it two of the pool's slots,
    /// as 村 and 狼2 each take two of the six in st01's pool. With no pools, the main list is used as
    /// is.
    /// </summary>
    Stage GenerateStageAtRandom(int stNum, GmSpell spell, string mainFormat, params string[] randomFormats)
    {
        var text = mainFormat;
        var shuffleFormats = randomFormats.Shuffle();
        foreach (var format in shuffleFormats)
        {
            text += "," + format.Split(',').GetRandom();
        }
        return new Stage(this, stNum, spell, text);
    }

    /// <summary>
    /// Only day 1 and day 3 change anything: day 1 masks one character and day 3 shows the full
    /// text again. On other days the text is left as it is.
    /// </summary>
    void ChangeRoleFormationTextForNormal()
    {
        if (StageController.Singleton.DayNum == 1)
            ChangeRoleFormationText(1);
        else if (StageController.Singleton.DayNum == 3)
            RebaseRoleFormationText();
    }

    /// <summary>
    /// Steps the mask down from two characters on day 1 to one on day 3, then restores the full
    /// text on day 4.
    /// </summary>
    void ChangeRoleFormationTextForHard()
    {
        if (StageController.Singleton.DayNum == 1)
            ChangeRoleFormationText(2);
        else if (StageController.Singleton.DayNum == 3)
            ChangeRoleFormationText(1);
        else if (StageController.Singleton.DayNum == 4)
            RebaseRoleFormationText();
    }

    /// <summary>
    /// Steps from three masked characters on day 1 to two on day 3 and one on day 4. The last mask
    /// stays until FinishAction restores the text.
    /// </summary>
    void ChangeRoleFormationTextForLunatic()
    {
        if (StageController.Singleton.DayNum == 1)
            ChangeRoleFormationText(3);
        else if (StageController.Singleton.DayNum == 3)
            ChangeRoleFormationText(2);
        else if (StageController.Singleton.DayNum == 4)
            ChangeRoleFormationText(1);
    }

    /// <summary>
    /// The spell is matched by reference against the three fields, so a stage built with any other
    /// GmSpell logs an error and shows its formation unmasked.
    /// </summary>
    public override string GetFormationString(Stage stage)
    {
        if (stage.GmSpell == spellNormal)
        {
            return GenerateRoleFormationText(stage, 1);
        }
        else if (stage.GmSpell == spellHard)
        {
            return GenerateRoleFormationText(stage, 2);
        }
        else if (stage.GmSpell == spellLunatic)
        {
            return GenerateRoleFormationText(stage, 3);
        }
        Debug.LogError("不正なスペル設定");
        return stage.GetFormationString();
    }

    /// <summary>
    /// Drops the last hiddenNum characters and appends one ■ for each, so the length is kept: for
    /// "ABCDE" and 2 the result is "ABC■■". hiddenNum must not exceed the text length, or Substring
    /// throws.
    /// </summary>
    private string GenerateRoleFormationText(Stage stage, int hiddenNum)
    {
        var text = stage.GetFormationString();

        text = text.Substring(0, text.Length - hiddenNum);

        for (int i = 0; i < hiddenNum; i++)
        {
            text += "■";
        }
        return text;
    }

    /// <summary>
    /// Writes the masked text straight to the on-screen formation label for the current stage.
    /// </summary>
    void ChangeRoleFormationText(int hiddenNum)
    {
        var stage = StageController.Singleton.CurrentStage;
        StageController.Singleton.FormationText.text = GenerateRoleFormationText(stage, hiddenNum);
    }

    /// <summary>
    /// Rewrites the label from the stage's own formation string, undoing any mask.
    /// </summary>
    void RebaseRoleFormationText()
    {
        StageController.Singleton.FormationText.text = StageController.Singleton.CurrentStage.GetFormationString();
    }
}
