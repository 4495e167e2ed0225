/*
 * Defines one selectable game master: three spell tiers that each add the doll role, profile text
 * filled in by Init, and a fixed table of fifteen stages. GetStage turns a stage id into a new
 * Stage built from one spell and a comma-separated role list. GetFirstEventId and GetEventFlows
 * hand back the base event flow unchanged. Stages 1 to 5 use spellNormal, 6 to 10 spellHard and 11
 * to 15 spellLunatic, and the doll token in each list carries the matching N, H or L suffix.
 */
using System.Collections.Generic;
using UnityEngine;

public class AliceHamlet : Hamlet
{
    /// <summary>
    /// Each spell object is created once per instance, and GetStage passes the same object into
    /// every Stage of its tier, so all five stages of a tier share one GmSpell.
    /// </summary>
    private GmSpell spellNormal = new GmSpell
    {
        Name = "咒詛「魔彩光の上海人形」",
        Description = "役職に「人形」が追加される。\r\n陣営：村人、村人カウント：される\r\n占い：〇、霊媒：●、騙り：しない、短縮表記：形"
    };
    private GmSpell spellHard = new GmSpell
    {
        Name = "咒詛「首吊り蓬莱人形」",
        Description = "役職に「人形」が追加される。\r\n陣営：村人、村人カウント：される\r\n占い：〇、霊媒：●、騙り：しない、短縮表記：形\r\n\r\n人形が一人でも処刑された場合、人狼陣営に移り、狼に襲撃されなくなる。\r\nただし、襲撃に適切な相手がいない場合、人形も人狼に襲撃される。"
    };
    private GmSpell spellLunatic = new GmSpell
    {
        Name = "魔符「アーティフルサクリファイス」",
        Description = "役職に「人形」が追加される。\r\n陣営：村人、村人カウント：される\r\n占い：〇、霊媒：●、騙り：しない、短縮表記：形\r\n\r\n人形が一人でも処刑された場合、人狼陣営に移り、狼に襲撃されなくなる。\r\nただし、襲撃に適切な相手がいない場合、人形も人狼に襲撃される。\r\n\r\n人形が処刑された場合、人形と人狼を除いた誰か一人を道連れにする。\r\nプレイヤーのスペルで護衛されていた場合は道連れに失敗する。道連れは処刑の直後に行われるため、騎士の護衛は間に合わない。"
    };

    /// <summary>
    /// Only fills in profile text; none of these spells is given an Initialize action here.
    /// </summary>
    public override void Init()
    {
        GmName = "アリス";
        GmFullName = "アリス・マーガトロイド";
        GmEngName = "Alice Margatroid";
        GmRace = "魔法使い";
        GmSkill = "人形を操る程度の能力";
        GmAlias = "七色の人形遣い";
        GmDescription = "自作の人形を操る魔法使い。手先の器用さは幻想郷でも随一。魔理沙とは喧嘩するほど仲が良い？";
    }

    public override List<EventFlow> GetEventFlows()
        => BaseEventFlows;

    public override string GetFirstEventId()
        => "st01Before";

    /// <summary>
    /// Builds a fresh Stage on every call. The count argument matches the number of entries in the
    /// role list: st01 lists nine roles and passes 9. Any id outside st01 to st15 yields null, so
    /// callers must handle a missing stage.
    /// </summary>
    public override Stage GetStage(string id)
    {
        switch (id)
        {
            case "st01":
                return new Stage(this, 1, spellNormal, 9, "村,村,村,騎,形N,占,霊,狼1,狼2");
            case "st02":
                return new Stage(this, 2, spellNormal, 11, "村,村,騎,形N,占,霊,霊,猫,狼1,狼2,狼5");
            case "st03":
                return new Stage(this, 3, spellNormal, 12, "村,村,村,騎,形N,形N,占,霊,霊,狂1,狼1,狼3");
            case "st04":
                return new Stage(this, 4, spellNormal, 13, "村,村,村,騎,形N,形N,占,霊,霊,狂1,狂2,狼1,狼5");
            case "st05":
                return new Stage(this, 5, spellNormal, 14, "村,共,共,騎,形N,形N,占,霊,霊,狂1,狂2,狼1,狼5,狐2");
            case "st06":
                return new Stage(this, 6, spellHard, 10, "村,村,村,騎,形H,形H,占,霊,狼1,狼2");
            case "st07":
                return new Stage(this, 7, spellHard, 12, "村,村,騎,形H,形H,形H,占,霊,霊,狂1,狼1,狼3");
            case "st08":
                return new Stage(this, 8, spellHard, 14, "村,騎,形H,形H,形H,占,占,霊,霊,狂1,狂2,狼1,狼4,狐1");
            case "st09":
                return new Stage(this, 9, spellHard, 15, "村,村,騎,形H,形H,形H,占,占,霊,霊,狂1,狂2,狼1,狼3,狐1");
            case "st10":
                return new Stage(this, 10, spellHard, 16, "村,騎,形H,形H,形H,占,占,霊,霊,猫,狂1,狂2,狼1,狼3,狼4,狐1");
            case "st11":
                return new Stage(this, 11, spellLunatic, 13, "村,村,村,村,騎,形L,形L,占,霊,霊,狂1,狼1,狼2");
            case "st12":
                return new Stage(this, 12, spellLunatic, 15, "村,村,騎,形L,形L,形L,占,占,霊,霊,狂1,狂2,狼1,狼3,狐1");
            case "st13":
                return new Stage(this, 13, spellLunatic, 16, "村,騎,騎,形L,形L,形L,占,霊,霊,猫,狂1,狂2,狼1,狼3,狼6,狐1");
            case "st14":
                return new Stage(this, 14, spellLunatic, 16, "村,村,騎,形L,形L,形L,占,霊,霊,狂1,狂3,狼1,狼2,狼4,狐1,狐2");
            case "st15":
                return new Stage(this, 15, spellLunatic, 16, "村,騎,形L,形L,形L,占,霊,霊,猫,狂1,狂2,狼1,狼2,狼4,狐1,狐2");
            default:
                return null;
        }
    }
}
