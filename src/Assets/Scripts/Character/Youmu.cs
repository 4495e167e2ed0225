/// <summary>
/// 魂魄妖夢
/// </summary>
public class Youmu : Player
{
    /// <summary>
    /// Set to true by DailyReset and to false by spell 403's callback, so the haunting spell can be
    /// used once per day. It stays false until DailyReset first runs.
    /// </summary>
    private bool canHaunt;
    /// <summary>
    /// Extra citizen count returned by GetCitizenExtraCount. Spell 404 sets it to 1, and OnReset
    /// sets it back to 0.
    /// </summary>
    private int citizenExtraCount;

    /// <summary>
    /// Base stats: two lives, and a power pool capped at 10 that starts at 0 and recovers 1 per day
    /// and 1 per stage.
    /// </summary>
    protected override void ParamInit()
    {
        LifeMax = 2;
        PowerMax = 10;
        PowerInit = 0;
        PowerRecoveryPerDay = 1;
        PowerRecoveryPerStage = 1;
    }

    protected override void SpellInit ()
    {
        // Spell 401 has no Action of its own. Its whole effect is the shared SpellDefenceCallback,
        // applied to a target that passes SpellConditionAlivesOnly. It is marked Gotten from the
        // start, with a PointCost of 0.
        AddSpell(new Spell
            () {
            Id = 401,
            Name = "獄界剣「二百由旬の一閃」",
            ShortDescription = "選択した一人を剣術で護衛し、今晩の襲撃から守ります（騎士と同じ効果）",
            Description = "選択した一人を剣術で護衛し、その日の襲撃から守ります（騎士と同じ効果）。発動した瞬間から効果を発揮し、プレイヤーが脱落した場合も効果が継続します。呪殺など、物理的な攻撃以外には効果がありません。",
            PowerCost = 5,
            PointCost = 0,
            Action = null,
            Callback = SpellDefenceCallback,
            CallbackCondition = SpellConditionAlivesOnly,
            Gotten = true
        });

        AddSpell(new Spell
            () {
            Id = 402,
            Name = "魂符「幽明の苦輪」",
            ShortDescription = "半霊を送り込み、生き残っている味方を一人見つけます。",
            Description = "半霊を送り込み、生き残っている村人陣営を一人見つけます。村人であっても狂人など人狼陣営や第三陣営は対象外です。",
            PowerCost = 10,
            PointCost = 1000,
            Action = delegate ()
        {
                StageController.AddHistory("プレイヤースペルで生き残っている味方を探します。");
                // Candidates are living characters whose RoleType.IsAlly is set, excluding Self.
                // One is picked at random, and the else branch handles the case where none
                // qualify.
                var character = StageController.Singleton.Alives.FindRandom(c => c.RoleType.IsAlly && (c != Self));
                if (character)
                {
                    StageController.Singleton.AddMessage(character.Name + "は村人陣営です。");
                    // Each spell adds a short tag ending in a space to History, so repeated uses
                    // read as one space-separated log.
                    History += "味方探索(" + character.NameInShort + ") ";
                }
                else
                {
                    StageController.Singleton.AddMessage("プレイヤー以外、村人陣営が一人も残っていません。");
                    History += "味方探索(―) ";
                }
            }
        });

        AddSpell(new Spell
            () {
            Id = 403,
            Name = "魂魄「幽明求聞持聡明の法」",
            ShortDescription = "一日一度指定した者に半霊を憑依させ役職を暴き、以降運命共同体になります",
            Description = "指定した者に半霊を憑依させ、その役職を暴きます。憑依させた者とは運命共同体になり、一方が退場したら他方も退場します。一日毎に一人にしか使えません。使用した日以降も運命共同体の効果は継続します。",
            PowerCost = 5,
            PointCost = 2000,
            Action = null,
            ActionCondition = () => canHaunt,
            Callback = (c) => {
            StageController.AddHistory("プレイヤースペルで" + c.NameWithRole + "の役職を確認します。");
            // The link goes both ways, with each character added to the other's Partners list.
            // Nothing here removes it, so it outlasts the daily canHaunt reset.
            c.Partners.Add(Self);
            Self.Partners.Add(c);
            StageController.Singleton.AddMessage(c.Name + "は" + c.Role.Name + "です。" + c.Name + "と運命共同体になりました。");
            History += "憑依(" + c.NameInShort + "・" + c.Role.NameInShort + ") ";
            canHaunt = false;
        },
        CallbackCondition = SpellConditionAlivesOnly
        });

        AddSpell(new Spell
            () {
            Id = 404,
            Name = "修羅剣「現世妄執」",
            ShortDescription = "半人と半霊を分離させ、そのステージ中は妖夢が村人として二回カウントされます",
            Description =
            "半人と半霊を分離させ、そのステージ中、妖夢が村人として二回カウントされるようになります。例えば妖夢と人狼の二人だけが残った状態になっても、人狼の勝利条件を満たさなくなります。",
            PowerCost = 5,
            PointCost = 3000,
            Action = delegate ()
        {
                StageController.AddHistory("プレイヤースペルで妖夢を村人として二回カウントさせます。");

                // 村人属性を増やす
                citizenExtraCount = 1;
                History += "村人二重 ";
            }
        });

        AddSpell(new Spell
            () {
            Id = 405,
            Name = "天星剣「涅槃寂静の如し」",
            ShortDescription = "静寂の中で人外の息遣いを聞き、生存している人狼と狐の総数を把握します。",
            Description =
            "音を消すほどの集中力をもって獣の息遣いを聞き分け、生存している人狼と狐の総数を把握します。人外であっても猫又などは数に含まれません。",
            PowerCost = 10,
            PointCost = 4000,
            StageCountForRelease = 2,
            Action = delegate ()
        {
                StageController.AddHistory("プレイヤースペルで残りの人狼と狐の総数を確認します。");
                // Counts living characters whose RoleType is Werewolf or for whom Fox.HasRole is
                // true. For example, with two wolves and one fox alive, the message reports 3.
                var aliveCount = StageController.Singleton.Alives.FindAll(c => c.RoleType == RoleType.Werewolf || Fox.HasRole(c)).Count;
                StageController.Singleton.AddMessage(aliveCount + "匹の人外が残っているようです。");
                History += "人外確認(" + aliveCount + ") ";
            }
        });

        AddSpell(new Spell
            () {
            Id = 407,
            Name = "餓王剣「餓鬼十王の報い」",
            ShortDescription = "鋭い一太刀で狂人を一人切り捨てます。",
            Description = "刃の示すままに刀を振るい、その場で即座に一閃、狂人を一人退場させます。残った者の中に狂人がいない場合、失敗します。",
            PowerCost = 15,
            PointCost = 5000,
            StageCountForRelease = 4,
            Action = SpellKillPhicho
        });

        AddSpell(new Spell
            () {
            Id = 406,
            Name = "人世剣「大悟顕晦」",
            ShortDescription = "選択した者が嘘の判定をしていれば、悔い改めさせ役職を明かさせます",
            Description = "選択した者が、占いあるいは霊媒で嘘の判定をしていれば、悔い改めさせ役職を明かさせます。騙りをしていても、判定が正しければ役職はわかりません。占い師あるいは霊媒師をCOしていない者は選べません。",
            PowerCost = 15,
            PointCost = 6000,
            StageCountForRelease = 6,
            Action = null,
            Callback = delegate (Character c)
        {
                StageController.AddHistory("プレイヤースペルで" + c.NameWithRole + "の嘘を確認します。");
                var message = c.Name;

                // True means every recorded verdict matched the target's real role, so the role
                // stays hidden. False reveals c.Role.Name in the message.
                if (SpellDaigoKenkai(c))
                {
                    message += "は嘘の判定を行っていません。";
                    History += "嘘判定(" + c.NameInShort + "〇) ";
                }
                else
                {
                    message += "は嘘の判定を行った" + c.Role.Name + "です。";
                    History += "嘘判定(" + c.NameInShort + "●・" + c.Role.NameInShort + ") ";
                }

                StageController.Singleton.AddMessage(message);
            },
        CallbackCondition = (c) => {
            // Returning null accepts the target, and any string is shown as the refusal. Only seer
            // or shaman claimants get through, which keeps SpellDaigoKenkai out of its exception
            // branch.
            if (c.SelfStyledRoleType == RoleType.Shaman
                         || c.SelfStyledRoleType == RoleType.Seer)
                return null;
            else
                return c.Name + "は占い師あるいは霊媒師をCOしていません。";
        }});
    }

    public override int GetCitizenExtraCount()
    {
        // A dead Youmu adds nothing even after spell 404. For example, the count is 1 while she is
        // alive and 0 once Status.IsDead is set.
        return (Self.Status.IsDead) ? 0 : citizenExtraCount;
    }

    protected override void OnReset()
    {
        // Only the double count is cleared here; canHaunt is left to DailyReset.
        citizenExtraCount = 0;
    }
    public override void DailyReset()
    {
        canHaunt = true;
    }

    public bool SpellDaigoKenkai(Character character)
    {
        // Checks every entry from GetSelectedHistory, comparing the verdict that was given with
        // what the target's RoleType shows to that role. One mismatch returns false, and an empty
        // history returns true.
        if (character.SelfStyledRoleType == RoleType.Seer)
        {
            // 占いをCOしている場合、判定が全て正しかったら嘘占いをしていない
            foreach (var history in character.Role.GetSelectedHistory())
            {
                // Example: a target whose IsWerewolfAsSeer is false, but who was reported as a
                // werewolf, fails this check and marks the claimant as a liar.
                if (history.Target.RoleType.IsWerewolfAsSeer != history.IsWerewolf)
                {
                    return false;
                }
            }
        }
        else if (character.SelfStyledRoleType == RoleType.Shaman)
        {
            // 霊媒をCOしている場合、判定が全て正しかったら嘘霊媒をしていない
            foreach (var history in character.Role.GetSelectedHistory())
            {
                if (history.Target.RoleType.IsWerewolfAsShaman != history.IsWerewolf)
                {
                    return false;
                }
            }
        }
        else
        {
            // Any other claimed role falls outside this spell and throws.
            throw new System.ArgumentException("unexpected role type: " + character.SelfStyledRoleType.Name);
        }

        return true;
    }

    public void SpellKillPhicho()
    {
        var stageController = StageController.Singleton;
        // Find returns a living character with the Psycho role, or null when none is left.
        var phicho = stageController.Alives.Find(c => c.HasRole(RoleType.Psycho));
        if (phicho == null)
        {
            // 狂人がいないので失敗
            StageController.Singleton.AddMessage("残った者の中に狂人がいないため、スペルは空振りしました。");
            History += "狂人処刑失敗 ";
        }
        else
        {
            StageController.Singleton.AddMessage("プレイヤースペルで狂人を一太刀にしました。");
            stageController.Punish(phicho);
            History += "狂人処刑 ";
        }
    }
}
