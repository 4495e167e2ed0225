/*
 * Game-master character whose spells make past check histories unreliable. Init fills its profile
 * text and creates a per-role cache of rewritten history strings. It also hooks each spell's daily
 * action to clear that cache, and the lunatic spell's initializer swaps in the second sprite and
 * text. GetStage turns event ids into fifteen stages, and GetSelectedHistoryString rewrites every
 * history entry but the newest according to the current stage's spell.
 */
using UnityEngine;
using System.Collections.Generic;

public class KeineHamlet : Hamlet
{

    // 加筆修正完了版の画像
    public Sprite GmSecondSprite;

    // スペルカード効果　過去日付のDayTimeが変わった際の日記が書き換えられる
    private Dictionary<Role, string> GenerateResult;

    /// <summary>
    /// 過去の履歴の結果を隠す(最新の履歴は見れる)
    /// </summary>
    private GmSpell spellNormal = new GmSpell
    {
        Name = "産霊「ファーストピラミッド」",
        Description = "占い履歴・霊媒履歴の結果を、最新一件を除いて隠す。\r\nCOしたその日は過去全ての結果が表示される。"
    };

    /// <summary>
    /// 過去の対象者を隠す
    /// </summary>
    private GmSpell spellHard = new GmSpell
    {
        Name = "始符「エフェメラリティ137」",
        Description = "占い履歴・霊媒履歴・護衛履歴の対象者を、最新一件を除いて隠す。\r\nCOしたその日は過去全ての結果が表示される。"
    };

    /// <summary>
    /// 過去の対象者と結果を偽る
    /// </summary>
    private GmSpell spellLunatic = new GmSpell
    {
        Name = "新史「新幻想史　-ネクストヒストリー-」",
        Description = "占い履歴・霊媒履歴・護衛履歴の対象者と結果を、最新一件を除いて偽る。\r\nCOしたその日は過去全ての結果が正常に表示される。"
    };

    public KeineHamlet() : base() { }

    public override void Init()
    {
        GmName = "慧音";
        GmFullName = "上 白 沢 慧 音";
        GmEngName = "Keine Kamishirasawa";
        GmRace = "ワーハクタク";
        GmSkill = "歴史を食べる程度の能力";
        GmAlias = "知識と歴史の半獣";
        GmDescription = "寺子屋で教師を務める半人半獣の知識人。 妹紅の数少ない理解者の一人。";

        GenerateResult = new Dictionary<Role, string>();

        // Clearing once per day lets each role's rewritten history be rebuilt for the new day
        // while staying fixed within it, so the random lunatic output does not change between
        // calls.
        spellNormal.DairyAction = () => { GenerateResult.Clear(); };
        spellHard.DairyAction = () => { GenerateResult.Clear(); };
        spellLunatic.Initialize = ChangeToHakutaku;
        spellLunatic.DairyAction = () => { GenerateResult.Clear(); };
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
    /// Normal stages are 1 to 5, hard 6 to 10 and lunatic 11 to 15. Ids without a stage, such as
    /// st01Before or stEnding, return null.
    /// </summary>
    public override Stage GetStage(string id)
    {
        switch (id)
        {
            case "st01":
                return new Stage(this, 1, spellNormal, "村,村,村,村,騎,占,狼");
            case "st02":
                return new Stage(this, 2, spellNormal, "村,村,村,村,占,占,霊,狼,狼1");
            case "st03":
                return new Stage(this, 3, spellNormal, "村,村,村,村,村,騎,占,霊,狂1,狼1,狼2");
            case "st04":
                return new Stage(this, 4, spellNormal, "村,村,村,村,村,共,共,騎,占,霊,狂1,狼1,狼2");
            case "st05":
                return new Stage(this, 5, spellNormal, "村,村,村,村,村,村,共,共,騎,占,霊,狂1,狼1,狼2,狐1");
            case "st06":
                return new Stage(this, 6, spellHard, "村,村,村,村,村,騎,占,霊,狂1,狼1,狼2");
            case "st07":
                return new Stage(this, 7, spellHard, "村,村,村,村,村,共,共,騎,占,霊,狂1,狼1,狼2");
            case "st08":
                return new Stage(this, 8, spellHard, "村,村,村,村,村,村,共,共,騎,占,霊,狂1,狼1,狼2,狐1");
            case "st09":
                return new Stage(this, 9, spellHard, "村,村,村,村,共,共,騎,占,霊,猫,狂1,狼1,狼2,狼3,狐1");
            case "st10":
                return new Stage(this, 10, spellHard, "村,村,村,共,共,騎,占,占,霊,猫,狂1,狂2,狼1,狼2,狼4,狐1");
            case "st11":
                return new Stage(this, 11, spellLunatic, "村,村,村,村,占,占,霊,狼,狼1");
            case "st12":
                return new Stage(this, 12, spellLunatic, "村,村,村,村,村,共,共,騎,占,霊,狂1,狼1,狼2");
            case "st13":
                return new Stage(this, 13, spellLunatic, "村,村,村,共,共,騎,占,占,霊,猫,狂1,狂2,狼1,狼2,狼4,狐1");
            case "st14":
                return new Stage(this, 14, spellLunatic, "村,共,共,騎,占,占,霊,猫,狂1,狂2,狼2,狼3,狼3,狼4,狐2,狐2");
            case "st15":
                return new Stage(this, 15, spellLunatic, "村,村,騎,占,占,霊,猫,猫,狂1,狂2,狼2,狼3,狼3,狼4,狐2,狐2");
        }
        return null;
    }

    private void ChangeToHakutaku()
    {
        GmSprite = GmSecondSprite;
        GmSkill = "歴史を創る程度の能力";
        GmDescription = "満月を見るとハクタクに変身する獣人。外見と能力が変化し、少し好戦的になる。";
    }

    public override string GetSelectedHistoryString(Role role)
    {
        // When DayOfSelfStyled equals the current DayNum, the real history is returned and the
        // cache is bypassed.
        if (role.Self.DayOfSelfStyled == StageController.Singleton.DayNum)
        {
            return role.GetSelectedHistoryString();
        }

        var selectedHistory = role.GetSelectedHistory();
        if (selectedHistory == null || selectedHistory.Count == 0)
            return string.Empty;

        // A cached string is reused even if the history has grown since it was built; only the
        // spells' daily actions empty the cache.
        if (GenerateResult.ContainsKey(role))
            return GenerateResult[role];

        var result = string.Empty;
        for (int i = 0; i < selectedHistory.Count; i++)
        {
            // The newest entry keeps its real Status and older ones are masked. With three
            // entries, the first two are rewritten and the third is shown as is. Any spell other
            // than the normal and hard ones falls through to the random rewrite.
            if (i == selectedHistory.Count - 1)
                result += selectedHistory[i].Status + " ";
            else if (CurrentSpell == spellNormal)
                result += HideHistoryResult(selectedHistory[i]) + " ";
            else if (CurrentSpell == spellHard)
                result += HideHistoryTarget(selectedHistory[i]) + " ";
            else
                result += GenerateHistory(selectedHistory[i]) + " ";
        }
        GenerateResult.Add(role, result);
        return result;
    }

    string HideHistoryResult(CheckResult result)
    {
        // Entries with a result show the target name plus a question mark; entries without one
        // show the name alone.
        if (result.IsWerewolf.HasValue)
            return result.Target.Name + "？";
        return result.Target.Name;
    }

    string HideHistoryTarget(CheckResult result)
    {
        if (result.IsWerewolf.HasValue)
            return "？？" + (result.IsWerewolf.Value ? "●" : "〇");
        return "？？ ";
    }

    string GenerateHistory(CheckResult result)
    {
        var characters = StageController.Singleton.CharactersOnStage;
        // Int Random.Range excludes the maximum, so one draw picks both a character and an
        // outcome. With 5 characters it yields 0 to 9, and 7 picks index 3 with an odd remainder,
        // giving a false werewolf flag. Entries without a result stay without one.
        var random = Random.Range(0, 2 * characters.Count);

        var changeResult = new CheckResult { Target = characters[random / 2], IsWerewolf = result.IsWerewolf.HasValue ? random % 2 == 0 : default(bool?)};
        return changeResult.Status;
    }

    public override void AddTips(List<string> tips)
    {
        tips.Add("【白沢村】どうしても覚えきれない場合は紙とペンを用意してしまえば（以下略）");
    }
}
