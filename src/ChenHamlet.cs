/*
 * Defines the game master whose spells add the bakeneko role, and also holds rules that other code
 * reaches through the static Singleton that Init sets. GetCurseCandidates narrows the characters a
 * curse may land on according to the active spell. Judge can turn a village win into a bakeneko
 * win under the lunatic spell. GetStage maps fifteen stage ids to new Stage objects, tiered by
 * spell in blocks of five.
 */
using System.Collections.Generic;
using UnityEngine;

public class ChenHamlet : Hamlet
{
    /// <summary>
    /// Written by Init, so it points at the most recently initialised instance and stays null until
    /// Init runs.
    /// </summary>
    public static ChenHamlet Singleton;
    private GmSpell spellNormal = new GmSpell
    {
        Name = "天符「天仙鳴動」",
        Description = "役職に「化猫」が追加される。\r\n陣営：村人、村人カウント：される\r\n占い：〇、霊媒：〇、騙り：しない、短縮表記：化\r\n\r\n猫又同様に処刑・襲撃時に相手を呪殺するが、メッセージは人狼襲撃時と同様のものになる。\r\nまた、猫又とは異なりCOしない。",
    };
    private GmSpell spellHard = new GmSpell
    {
        Name = "仙符「屍解永遠」",
        Description = "役職に「化猫」が追加される。\r\n陣営：人狼、村人カウント：される\r\n占い：〇、霊媒：〇、騙り：する、短縮表記：化\r\n\r\n猫又同様に処刑・襲撃時に相手を呪殺するが、メッセージは人狼襲撃時と同様のものになる。\r\n処刑された際の呪殺は化猫と人狼が対象外となる。\r\n狂人同様にあらゆる役職の騙りを行う。\r\n人狼に襲撃された際は、人狼を一人呪殺する。",
    };
    private GmSpell spellLunatic = new GmSpell
    {
        Name = "鬼神「飛翔毘沙門天」",
        Description = "役職に「化猫」が追加される。\r\n陣営：狐、村人カウント：される\r\n占い：〇、霊媒：〇、騙り：する、短縮表記：化\r\n\r\n猫又同様に処刑・襲撃時に相手を呪殺するが、メッセージは人狼襲撃時と同様のものになる。\r\n処刑された際の呪殺は化猫と狐が対象外となる。\r\n狐同様にあらゆる役職の騙りを行う。\r\n村人が勝利条件を満たした際に生き残っていた場合、狐の勝利となる。",
    };

    public override void Init()
    {
        GmName = "橙";
        GmFullName = "橙";
        GmEngName = "Chen";
        GmRace = "妖獣（化け猫）";
        GmSkill = "妖術を扱う程度の能力";
        GmAlias = "凶兆の黒猫";
        GmDescription = "藍の式。つまり式神の式神。水に濡れると式が剥がれ、ただの化け猫になってしまう。";
        // Both the hard and the lunatic spell clear IsAlly on the shared Bakeneko role type when
        // they initialise; spellNormal gets no Initialize here.
        spellHard.Initialize = () =>
        {
            RoleType.Bakeneko.IsAlly = false;
        };
        spellLunatic.Initialize = () =>
        {
            RoleType.Bakeneko.IsAlly = false;
        };
        Singleton = this;
    }

    public override List<EventFlow> GetEventFlows()
        => BaseEventFlows;

    public override string GetFirstEventId()
        => "st01Before";

    /// <summary>
    /// Returns a new Stage per call, or null for an unknown id; in st01 the seven listed roles
    /// match the count 7.
    /// </summary>
    public override Stage GetStage(string id)
    {
        switch (id)
        {
            case "st01":
                return new Stage(this, 1, spellNormal, 7, "村,村,村,騎,占,化N,狼");
            case "st02":
                return new Stage(this, 2, spellNormal, 9, "村,村,村,占,占,霊,化N,狼,狼1");
            case "st03":
                return new Stage(this, 3, spellNormal, 11, "村,村,村,村,騎,占,霊,化N,狂1,狼1,狼2");
            case "st04":
                return new Stage(this, 4, spellNormal, 13, "村,村,村,村,共,共,騎,占,霊,化N,狂1,狼1,狼2");
            case "st05":
                return new Stage(this, 5, spellNormal, 15, "村,村,村,村,共,共,騎,占,霊,化N,化N,狂1,狼1,狼2,狐1");
            case "st06":
                return new Stage(this, 6, spellHard, 11, "村,村,村,村,村,騎,占,霊,化H,狼1,狼3");
            case "st07":
                return new Stage(this, 7, spellHard, 13, "村,村,村,村,共,共,騎,占,霊,化H2,狂1,狼1,狼2");
            case "st08":
                return new Stage(this, 8, spellHard, 15, "村,村,村,村,村,共,共,騎,占,霊,化H,狂2,狼1,狼2,狐1");
            case "st09":
                return new Stage(this, 9, spellHard, 15, "村,村,村,村,共,共,騎,占,霊,化H,化H2,狂1,狼1,狼3,狐1");
            case "st10":
                return new Stage(this, 10, spellHard, 16, "村,村,村,共,共,騎,占,占,霊,化H,化H2,狂2,狼1,狼2,狼4,狐1");
            case "st11":
                return new Stage(this, 11, spellLunatic, 11, "村,村,村,村,騎,占,霊,化H,狼,狼1,狐1");
            case "st12":
                return new Stage(this, 12, spellLunatic, 13, "村,村,村,村,共,共,騎,占,霊,化H2,狼1,狼2,狐1");
            case "st13":
                return new Stage(this, 13, spellLunatic, 16, "村,村,村,村,村,共,共,騎,占,占,霊,化H,狼1,狼2,狼4,狐1");
            case "st14":
                return new Stage(this, 14, spellLunatic, 16, "村,村,村,共,共,騎,占,占,霊,化H2,狼2,狼2,狼3,狼4,狐1,狐2");
            case "st15":
                return new Stage(this, 15, spellLunatic, 16, "村,村,騎,騎,占,占,霊,霊,化H,化H2,狼2,狼3,狼3,狼4,狐1,狐2");
            default:
                return null;
        }
    }

    /// <summary>
    /// Eligibility depends on reference equality between CurrentSpell and this instance's spell
    /// objects. Under spellHard, anyone holding the Bakeneko or Werewolf role is excluded. Under
    /// spellLunatic, those whose RoleType is Bakeneko or who count as fox are excluded. Any other
    /// spell, spellNormal included, yields every character that looks alive, a fresh list built by
    /// FindAll on each access.
    /// </summary>
    public List<Character> GetCurseCandidates()
    {
        if (CurrentSpell == spellHard)
        {
            return StageController.Singleton.AlivesInAppearance.FindAll(c => !c.HasRole(RoleType.Bakeneko, RoleType.Werewolf));
        }
        if (CurrentSpell == spellLunatic)
        {
            return StageController.Singleton.AlivesInAppearance.FindAll(c => c.RoleType != RoleType.Bakeneko && !Fox.HasRole(c));
        }
        return StageController.Singleton.AlivesInAppearance;
    }

    /// <summary>
    /// Called last in StageController.Judge, so result may be null. Only spellLunatic combined with
    /// the CitizenWin instance is intercepted, and in that case base.Judge is never called.
    /// </summary>
    public override StageResult Judge(StageResult result)
    {
        if (CurrentSpell != spellLunatic)
        {
            return base.Judge(result);
        }

        if (result != StageResult.CitizenWin)
        {
            return base.Judge(result);
        }

        // Uses Alives, so the test is on actual status rather than what is shown. One surviving
        // bakeneko is enough to replace the village win with BakenekoWin, whose Clear is false.
        int bakenekoCount = StageController.Singleton.Alives.FindAll(c => c.HasRole(RoleType.Bakeneko)).Count;

        if (bakenekoCount > 0)
        {
            return StageResult.BakenekoWin;
        }

        return result;
    }
}
