/*
 * Defines the Ran game master. Init fills in her profile fields. GetStage maps each of fifteen
 * stage ids to a Stage built from one of three spells and a comma-separated role list, and AddTips
 * contributes one hint. Stages one to five use spellNormal, six to ten use spellHard, and eleven
 * to fifteen use spellLunatic, so the spell tier follows the stage number. The event flow reuses
 * the base flows and starts at "st01Before".
 */
using System.Collections.Generic;
using UnityEngine;

public class RanHamlet : Hamlet
{
    /// <summary>
    /// Only Name and Description are set on these three spells, and this class assigns no callbacks
    /// to them.
    /// </summary>
    private GmSpell spellNormal = new GmSpell
    {
        Name = "式神「仙狐思念」",
        Description = "役職に「仙狐」が追加される。\r\n陣営：狐、村人カウント：されない\r\n占い：〇、霊媒：〇、騙り：する、短縮表記：仙\r\n\r\n開始時、一匹につき狐陣営を除くランダムな一人に狐火を灯す。\r\n狐火を灯された者は占われると脱落する。\r\n\r\n狐同様、人狼の襲撃で脱落せず、占いで呪殺される。\r\nステージ終了時に生き残っていた場合、狐の勝利となる。\r\n狐を対象としたボムは通常の狐同様に効力を発揮する。"
    };

    private GmSpell spellHard = new GmSpell
    {
        Name = "式輝「プリンセス天狐-Illusion-」",
        Description = "役職に「仙狐」および「天狐」が追加される。\r\n陣営：狐、村人カウント：されない\r\n占い：〇、霊媒：〇、騙り：する、短縮表記：仙、天\r\n\r\n開始時、一匹につき狐陣営を除くランダムな一人に狐火を灯す。\r\n狐火を灯された者は占われると脱落する。\r\n天狐を護衛・占い・襲撃した者に狐火を灯す。\r\n\r\n狐同様、人狼の襲撃で脱落せず、占いで呪殺される。\r\nステージ終了時に生き残っていた場合、狐の勝利となる。\r\n狐を対象としたボムは通常の狐同様に効力を発揮する。"
    };

    private GmSpell spellLunatic = new GmSpell
    {
        Name = "幻神「飯綱権現降臨」",
        Description = "役職に「仙狐」「天狐」および「空狐」が追加される。\r\n陣営：狐、村人カウント：されない\r\n占い：〇、霊媒：〇、騙り：する、短縮表記：仙、天、空\r\n\r\n開始時、一匹につき狐陣営を除くランダムな一人に狐火を灯す。\r\n狐火を灯された者は占われると脱落する。\r\n天狐・空狐を護衛・占い・襲撃した者に狐火を灯す。\r\n空狐が処刑あるいは呪殺されると、狐火が灯った全員を道連れにする。\r\n\r\n狐同様、人狼の襲撃で脱落せず、占いで呪殺される。\r\nステージ終了時に生き残っていた場合、狐の勝利となる。\r\n狐を対象としたボムは通常の狐同様に効力を発揮する。"
    };

    public RanHamlet() : base() { }

    public override void Init()
    {
        GmName = "藍";
        GmFullName = "八 雲 藍";
        GmEngName = "Ran Yakumo";
        GmRace = "妖獣（九尾の狐）";
        GmSkill = "式神を操る程度の能力";
        GmAlias = "すきま妖怪の式";
        GmDescription = "紫の式神にして最強の妖獣。式神でありながら自身も橙を式神として使役している。";
    }

    /// <summary>
    /// Returns the shared base flows unchanged, so this master adds no events of its own.
    /// </summary>
    public override List<EventFlow> GetEventFlows()
    {
        return BaseEventFlows;
    }

    public override string GetFirstEventId()
    {
        return "st01Before";
    }

    /// <summary>
    /// Each role list is a comma-separated string of role tokens, some with a numeric suffix, and
    /// it is passed unchanged to Stage along with the stage number and spell. Any id outside st01
    /// to st15 falls through to null, so callers must handle a missing stage.
    /// </summary>
    public override Stage GetStage(string id)
    {
        switch (id)
        {
            case "st01":
                return new Stage(this, 1, spellNormal, "村,騎,騎,占,狼,狼1,仙1");
            case "st02":
                return new Stage(this, 2, spellNormal, "村,村,騎,占,占,霊,狼,狼1,仙1");
            case "st03":
                return new Stage(this, 3, spellNormal, "村,村,村,騎,占,占,霊,狂1,狼1,狼2,仙1");
            case "st04":
                return new Stage(this, 4, spellNormal, "村,共,共,騎,占,占,霊,猫,狂1,狼1,狼2,狐2,仙1");
            case "st05":
                return new Stage(this, 5, spellNormal, "村,村,共,共,騎,騎,占,占,霊,狂1,狼1,狼2,狐2,仙1,仙2");
            case "st06":
                return new Stage(this, 6, spellHard, "村,村,騎,騎,占,占,霊,狂1,狼1,狼3,天1");
            case "st07":
                return new Stage(this, 7, spellHard, "村,村,共,共,騎,騎,占,占,霊,狂1,狼1,狼2,天1");
            case "st08":
                return new Stage(this, 8, spellHard, "村,村,村,共,共,騎,騎,占,占,霊,狂2,狼1,狼2,仙2,天1");
            case "st09":
                return new Stage(this, 9, spellHard, "村,共,共,騎,騎,占,占,霊,猫,狂1,狼1,狼2,狼3,狐4,仙1,天2");
            case "st10":
                return new Stage(this, 10, spellHard, "村,共,共,騎,騎,占,占,霊,狂2,狼1,狼2,狼3,狼4,仙2,天1,天2");
            case "st11":
                return new Stage(this, 11, spellLunatic, "村,村,村,騎,占,占,霊,狼,狼1,空1");
            case "st12":
                return new Stage(this, 12, spellLunatic, "村,共,共,騎,騎,占,占,霊,狂1,狼1,狼2,狐2,空1");
            case "st13":
                return new Stage(this, 13, spellLunatic, "村,村,共,共,騎,騎,占,占,霊,狂2,狼1,狼2,狼4,天1,空2");
            case "st14":
                return new Stage(this, 14, spellLunatic, "村,共,共,騎,占,占,霊,猫,狂1,狼2,狼2,狼3,狼4,仙1,天2,空1");
            case "st15":
                return new Stage(this, 15, spellLunatic, "村,共,共,騎,占,占,霊,猫,狂3,狂2,狼2,狼3,狼4,天2,天1,空2");
        }
        return null;
    }

    /// <summary>
    /// Appends to the caller's list rather than replacing it, so tips from other sources stay in
    /// place.
    /// </summary>
    public override void AddTips(List<string> tips)
    {
        tips.Add("【妖狐村】占い師二人が同時に天狐を占うと、一人目で天狐が脱落するため、二人目に狐火は灯りません");
    }
}
