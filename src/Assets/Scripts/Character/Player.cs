/*
 * Holds the player side of a werewolf-style game: an abstract base with lives, the Power resource
 * spent on spells, skill points and owned skill and spell lists, plus one subclass per playable
 * character. LoadPlayer picks a subclass by key and loads it through SaveManager. OnLoaded then
 * sets base parameters, rebuilds the skill and spell lists and reapplies the effect of every owned
 * skill id. Init and ClearStage write the player back through SaveManager. During a stage, spells
 * read and change StageController.Singleton and append short tags to History, which Reset clears
 * along with Self.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Subclasses supply base numbers in ParamInit and their spell list in SpellInit, while the skill
/// tree in SkillInit is shared by all of them.
/// </summary>
public abstract class Player : SaveData
{
    /// <summary>
    /// 獲得スキルポイント
    /// </summary>
    public int SkillPoint;
    /// <summary>
    /// 所持スキル
    /// </summary>
    public List<int> GottenSkills;
    /// <summary>
    /// 残機
    /// </summary>
    public int Life;
    /// <summary>
    /// コスト
    /// </summary>
    public int Power;
    /// <summary>
    /// プレイヤーデータ
    /// </summary>
    public PlayerData Data { get; set; }
    /// <summary>
    /// 残機最大数
    /// </summary>
    public int LifeMax { get; set; }
    /// <summary>
    /// コスト初期値
    /// </summary>
    public int PowerInit { get; set; }
    /// <summary>
    /// コスト最大値
    /// </summary>
    public int PowerMax { get; set; }
    public int PowerRecoveryUnit { get; set; }
    /// <summary>
    /// ステージをクリアした際の加算コスト
    /// </summary>
    public int PowerRecoveryPerStage { get; set; }
    /// <summary>
    /// ゲーム内で日付が変わった際の加算コスト
    /// </summary>
    public int PowerRecoveryPerDay { get; set; }
    /// <summary>
    /// 所持スペル
    /// </summary>
    public List<Spell> Spells { get; set; }
    /// <summary>
    /// 所持スキル
    /// </summary>
    public List<Skill> Skills { get; set; }
    /// <summary>
    /// ゲームキャラクター
    /// </summary>
    public Character Self { get; set; }
    /// <summary>
    /// スペル使用履歴
    /// </summary>
    public string History { get; set; }
    /// <summary>
    /// パラメータ設定
    /// </summary>
    protected abstract void ParamInit();
    /// <summary>
    /// プレイヤースペルセットアップ
    /// </summary>
    protected abstract void SpellInit();
    /// <summary>
    /// コンストラクタ
    /// </summary>
    protected Player() { }
    /// <summary>
    /// プレイヤーロード処理
    /// </summary>
    /// <param name="key">プレイヤー名</param>
    /// <returns>プレイヤー。該当の実装なしの際は例外</returns>
    public static Player LoadPlayer(string key)
    {
        // Keys are matched exactly, so any other spelling or casing reaches the default branch and
        // throws rather than returning null.
        switch (key)
        {
            case "rinnnosuke":
                return SaveManager.Load<Rinnnosuke>();
            case "reimu":
                return SaveManager.Load<Reimu>();
            case "marisa":
                return SaveManager.Load<Marisa>();
            case "sakuya":
                return SaveManager.Load<Sakuya>();
            case "youmu":
                return SaveManager.Load<Youmu>();
            default:
                throw new ArgumentException("Unexpected key in load: " + key);
        }
    }
    /// <summary>
    /// ロード時の処理
    /// </summary>
    public override void OnLoaded()
    {
        // A save made before any skill was bought may have no list; creating one here keeps the
        // Contains check in AddSkill from running on null.
        if (GottenSkills == null)
            GottenSkills = new List<int>();

        // ParamInit must run before SkillInit: it sets LifeMax, PowerMax and the recovery rates to
        // base values, and SkillInit then adds owned-skill bonuses on top. In the reverse order
        // the base values would overwrite the bonuses. For a subclass whose ParamInit assigns
        // every such value, bonuses are rebuilt from GottenSkills on each load rather than stacked
        // on earlier totals.
        ParamInit();
        // Fresh lists on each load keep a repeated OnLoaded from listing every skill and spell
        // twice.
        Skills = new List<Skill>();
        Spells = new List<Spell>();

        SkillInit();
        SpellInit();
    }
    /// <summary>
    /// スペル所持
    /// </summary>
    /// <param name="spell">スペル</param>
    protected void AddSpell(Spell spell)
    {
        // A Spell is passed where AddSkill takes a Skill, so every spell also lands in Skills and
        // gets the same owned-id check; Spells holds only the spell subset.
        AddSkill(spell);
        Spells.Add(spell);
    }
    /// <summary>
    /// スキル所持
    /// </summary>
    /// <param name="skill">スキル</param>
    private void AddSkill(Skill skill)
    {
        Skills.Add(skill);
        // Ownership is restored from saved ids: a match sets Gotten and replays OnGotten, which is
        // how stat bonuses come back after loading. A non-match leaves Gotten as built, so spells
        // created with Gotten = true stay owned without an id in GottenSkills.
        if (GottenSkills.Contains(skill.Id))
        {
            skill.Gotten = true;
            skill.OnGotten?.Invoke();
        }
    }
    /// <summary>
    /// 初期化処理
    /// </summary>
    public void Init()
    {
        // Starts a run from the current maxima, which already include the skill bonuses applied
        // during OnLoaded.
        Life = LifeMax;

        // Power starts at PowerInit capped by PowerMax. Example: Reimu with all three power-ups
        // has PowerInit 0+10+20+30 = 60 but PowerMax 10, so Power is 10; with the first
        // bomb-fragment skill PowerMax is 30 and Power starts at 30.
        if (PowerInit > PowerMax)
            Power = PowerMax;
        else
            Power = PowerInit;

        SaveManager.Save(this);
    }
    /// <summary>
    /// リセット処理
    /// </summary>
    public void Reset()
    {
        // With Self cleared, Bitten and the callbacks that pass Self cannot work until a new
        // character is assigned.
        Self = null;
        History = string.Empty;
        // The hook runs after the shared fields are cleared so subclasses can drop their own
        // per-stage flags.
        OnReset();
    }
    protected virtual void OnReset() { }
    public virtual void DailyReset() { }
    /// <summary>
    /// 被襲撃時処理
    /// </summary>
    /// <param name="wolf">人狼</param>
    /// <returns>襲撃の成功可否</returns>
    public virtual bool Bitten(Character wolf)
    {
        // Needs Self set; the base class hands the attack to the character's role and returns that
        // role's result.
        return Self.Role.Bitten(wolf);
    }
    /// <summary>
    /// スペルのステータス表示
    /// </summary>
    /// <returns>ステータス表示用文字列</returns>
    public string SpellStatus()
    {
        // Example: Power 7 and PowerMax 10 give "7 / 10".
        return Power + " / " + PowerMax;
    }
    /// <summary>
    /// ステージのクリア処理
    /// </summary>
    /// <param name="skillPoint">取得スキルポイント</param>
    public void ClearStage(int skillPoint)
    {
        // Skill points are added without a cap; only Power is clamped, inside RecoverPower.
        SkillPoint += skillPoint;
        RecoverPower(PowerRecoveryPerStage);
        // Saves at once so points and recovered Power persist; RecoverPowerPerDay does not save.
        Save();
    }
    /// <summary>
    /// 日付更新時のコスト回復処理
    /// </summary>
    public void RecoverPowerPerDay()
    {
        RecoverPower(PowerRecoveryPerDay);
    }
    /// <summary>
    /// コスト回復処理
    /// </summary>
    /// <param name="val">回復値</param>
    private void RecoverPower(int val)
    {
        // Adds, then clamps to PowerMax. Example: Power 8, PowerMax 10 and val 3 give 11, clamped
        // to 10. Only the upper bound is enforced.
        Power += val;
        if (Power > PowerMax)
            Power = PowerMax;
    }
    /// <summary>
    /// 生存キャラクターに対するスペル条件判定
    /// </summary>
    /// <param name="character">判定対象</param>
    /// <returns>条件を満たしていないメッセージ、あるいはnull</returns>
    public string SpellConditionAlivesOnly(Character character)
    {
        // The condition checks share one contract: null means the target is acceptable, and a
        // string is the message explaining the refusal. This one rejects dead targets.
        if (character.Status.IsDead)
            return "指定したキャラクターは既に退場しています。";
        else
            return null;
    }
    /// <summary>
    /// 脱落キャラクターに対するスペル条件判定
    /// </summary>
    /// <param name="character">判定対象</param>
    /// <returns>条件を満たしていないメッセージ、あるいはnull</returns>
    public string SpellConditionDeadsOnly(Character character)
    {
        // Mirror of SpellConditionAlivesOnly: only dead characters pass.
        if (!character.Status.IsDead)
            return "指定したキャラクターはまだ退場していません。";
        else
            return null;
    }
    /// <summary>
    /// CO済キャラクターに対するスペル条件判定
    /// </summary>
    /// <param name="character">判定対象</param>
    /// <returns>条件を満たしていないメッセージ、あるいはnull</returns>
    public string SpellConditionCoOnly(Character character)
    {
        // A null SelfStyledRoleType means the character has made no claim, so callbacks guarded by
        // this check can rely on it being set.
        if (character.SelfStyledRoleType == null)
            return character.Name + "はCOしていません。";
        else
            return null;
    }
    /// <summary>
    /// 騎士スペル結果処理
    /// </summary>
    /// <param name="character">護衛対象</param>
    public void SpellDefenceCallback(Character character)
    {
        // Self is passed as the defender, so Self must be set when the callback runs.
        character.Role.Defended(Self);
        // Each use adds a short tag with the target's short name in parentheses and a trailing
        // space as separator.
        History += "護衛(" + character.NameInShort + ") ";
        StageController.Singleton.AddMessage("プレイヤースペルで" + character.Name + "の護衛を行います。");
    }
    /// <summary>
    /// ゲーム開始時の市民数増減判定
    /// </summary>
    /// <returns>増減数</returns>
    public virtual int GetCitizenExtraCount()
    {
        // The base player changes nothing; being virtual, it lets a subclass adjust the citizen
        // count at game start.
        return 0;
    }
    /// <summary>
    /// スキルセットアップ
    /// </summary>
    protected void SkillInit()
    {
        // エクステンド
        AddSkill(new Skill()
        {
            Id = 1,
            Name = "エクステンド1",
            Description = "残機が一つ増えます。",
            PointCost = 1000,
            OnGotten = () => LifeMax += 1,
        });
        // Each Extend adds one to LifeMax when owned, and Init copies LifeMax into Life, so owning
        // all three gives Reimu 2+3 = 5 lives at the start of a run.
        AddSkill(new Skill()
        {
            Id = 2,
            Name = "エクステンド2",
            Description = "残機が一つ増えます。",
            PointCost = 2000,
            OnGotten = () => LifeMax += 1,
        });
        // The last entries of each group set StageCountForRelease; the earlier ones leave it at
        // its default.
        AddSkill(new Skill()
        {
            Id = 3,
            Name = "エクステンド3",
            Description = "残機が一つ増えます。",
            PointCost = 3000,
            StageCountForRelease = 1,
            OnGotten = () => LifeMax += 1,
        });
        // パワーアップ
        AddSkill(new Skill()
        {
            Id = 11,
            Name = "パワーアップ1",
            Description = "Powerの初期値が10増えます。ただし最大値より高くはなりません。",
            PointCost = 1000,
            OnGotten = () => PowerInit += 10,
        });
        // Raising PowerInit cannot lift starting Power past PowerMax, because Init clamps it.
        AddSkill(new Skill()
        {
            Id = 12,
            Name = "パワーアップ2",
            Description = "Powerの初期値が20増えます。ただし最大値より高くはなりません。",
            PointCost = 2000,
            OnGotten = () => PowerInit += 20,
        });
        AddSkill(new Skill()
        {
            Id = 13,
            Name = "パワーアップ3",
            Description = "Powerの初期値が30増えます。ただし最大値より高くはなりません。",
            PointCost = 3000,
            StageCountForRelease = 3,
            OnGotten = () => PowerInit += 30,
        });
        // ボムの欠片
        AddSkill(new Skill()
        {
            Id = 21,
            Name = "ボムの欠片1",
            Description = "Powerの最大値が20増えます。",
            PointCost = 2000,
            OnGotten = () => PowerMax += 20,
        });
        // Bomb fragments raise PowerMax, which lifts both the Init clamp and the RecoverPower
        // ceiling: Reimu or Sakuya with all three reach 10+20+30+39 = 99.
        AddSkill(new Skill()
        {
            Id = 22,
            Name = "ボムの欠片2",
            Description = "Powerの最大値が30増えます。",
            PointCost = 3000,
            OnGotten = () => PowerMax += 30,
        });
        AddSkill(new Skill()
        {
            Id = 23,
            Name = "ボムの欠片3",
            Description = "Powerの最大値が39増えます。",
            PointCost = 4000,
            StageCountForRelease = 5,
            OnGotten = () => PowerMax += 39,
        });
        // グレイズ
        AddSkill(new Skill()
        {
            Id = 31,
            Name = "グレイズ1",
            Description = "ステージをクリアした際のPowerの回復量が2上がります。",
            PointCost = 1000,
            OnGotten = () => PowerRecoveryPerStage += 2,
        });
        // Graze skills switch between the per-stage and per-day recovery rates, which RecoverPower
        // uses when ClearStage or RecoverPowerPerDay runs.
        AddSkill(new Skill()
        {
            Id = 32,
            Name = "グレイズ2",
            Description = "ステージ内で1日が経過した際のPowerの回復量が1上がります。",
            PointCost = 2000,
            OnGotten = () => PowerRecoveryPerDay += 1,
        });
        AddSkill(new Skill()
        {
            Id = 33,
            Name = "グレイズ3",
            Description = "ステージをクリアした際のPowerの回復量が2上がります。",
            PointCost = 3000,
            OnGotten = () => PowerRecoveryPerStage += 2,
        });
        AddSkill(new Skill()
        {
            Id = 34,
            Name = "グレイズ4",
            Description = "ステージ内で1日が経過した際のPowerの回復量が1上がります。",
            PointCost = 4000,
            OnGotten = () => PowerRecoveryPerDay += 1,
        });
        AddSkill(new Skill()
        {
            Id = 35,
            Name = "グレイズ5",
            Description = "ステージをクリアした際のPowerの回復量が5上がります。",
            PointCost = 5000,
            StageCountForRelease = 7,
            OnGotten = () => PowerRecoveryPerStage += 2,
        });
        AddSkill(new Skill()
        {
            Id = 36,
            Name = "グレイズ6",
            Description = "ステージ内で1日が経過した際のPowerの回復量が2上がります。",
            PointCost = 6000,
            StageCountForRelease = 7,
            OnGotten = () => PowerRecoveryPerDay += 1,
        });
    }
    /// <summary>
    /// セーブ処理
    /// </summary>
    public void Save()
    {
        // Used by ClearStage, and available to callers after other changes such as
        // RecoverPowerPerDay, which does not save.
        SaveManager.Save(this);
    }
}
/// <summary>
/// メインプレイヤー・霊夢
/// </summary>
public class Reimu : Player
{
    /// <summary>
    /// 前日の処刑対象
    /// </summary>
    private Character punishedCharacter;
    /// <summary>
    /// Base values that the SkillInit bonuses are added to during OnLoaded.
    /// </summary>
    protected override void ParamInit()
    {
        LifeMax = 2;
        PowerMax = 10;
        PowerInit = 0;
        PowerRecoveryPerDay = 1;
        PowerRecoveryPerStage = 1;
    }
    /// <summary>
    /// Only the first spell is created with Gotten = true; the rest rely on their ids being in
    /// GottenSkills. Spells give either an Action with no target or a Callback taking a Character,
    /// some guarded by a CallbackCondition from the base checks.
    /// </summary>
    protected override void SpellInit()
    {
        // 夢符「二重結界」
        AddSpell(new Spell()
        {
            Id = 101,
            Name = "夢符「二重結界」",
            ShortDescription = "選択した一人に結界を張り今晩の襲撃から守ります（騎士と同じ効果）",
            Description = "選択した一人を結界で護衛し、その日の襲撃から守ります（騎士と同じ効果）。発動した瞬間から効果を発揮し、プレイヤーが脱落した場合も効果が継続します。呪殺など、物理的な攻撃以外には効果がありません。",
            PowerCost = 5,
            PointCost = 0,
            Action = null,
            Callback = SpellDefenceCallback,
            CallbackCondition = SpellConditionAlivesOnly,
            Gotten = true,
        });
        // 宝符「陰陽宝玉」
        AddSpell(new Spell()
        {
            Id = 102,
            Name = "宝符「陰陽宝玉」",
            ShortDescription = "陰陽玉の力を借り、前日に処刑した者と対話します（霊媒師と同じ効果）",
            Description = "陰陽玉の力を借りて前日に処刑した者の霊媒を行います（霊媒師と同じ効果）。処刑された者がいない場合失敗します。",
            PowerCost = 10,
            PointCost = 1000,
            Action = () => SpellOnmyouKishinDama(punishedCharacter),
        });
        // 宝具「陰陽鬼神玉」
        AddSpell(new Spell()
        {
            Id = 103,
            Name = "宝具「陰陽鬼神玉」",
            ShortDescription = "陰陽玉の力を借りて、指定した者の魂を霊媒します",
            Description = "陰陽玉の力を借りて、指定した脱落者の霊媒を行います。まだ脱落していない相手は選べません。",
            PowerCost = 15,
            PointCost = 2000,
            Action = null,
            Callback = SpellOnmyouKishinDama,
            CallbackCondition = SpellConditionDeadsOnly,
        });
        // 夢符「封魔陣」
        AddSpell(new Spell()
        {
            Id = 105,
            Name = "夢符「封魔陣」",
            ShortDescription = "邪気を払い、指定した者が嘘のCOをしているか、見抜きます",
            Description = "邪気を払い、指定した一人が本来の役職と異なるCOをしているか、見抜きます。COしていない相手には使用できません。",
            PowerCost = 15,
            PointCost = 3000,
            Action = null,
            Callback = SpellFumajin,
            CallbackCondition = SpellConditionCoOnly
        });
        // 霊符「陰陽印」
        AddSpell(new Spell()
        {
            Id = 104,
            Name = "霊符「陰陽印」",
            ShortDescription = "お札の力を借りて、昨晩に人狼の襲撃で脱落した者の役職を調べます",
            Description = "お札の力を借りて、前日の夜に人狼の襲撃で脱落した者の役職を調べます。襲撃された者が誰かは分かりません。護衛成功など、前日に襲撃の犠牲者がいない場合失敗します。",
            PowerCost = 15,
            PointCost = 4000,
            StageCountForRelease = 2,
            Action = SpellYouin,
        });
        // 神技「八方鬼縛陣」
        AddSpell(new Spell()
        {
            Id = 107,
            Name = "神技「八方鬼縛陣」",
            ShortDescription = "お札を周囲に展開し、脱落した人狼の数を調べます",
            Description = "お札を周囲に展開して、これまでに脱落した者の中から、人狼の数を確認します。",
            PowerCost = 10,
            PointCost = 5000,
            StageCountForRelease = 4,
            Action = () =>
            {
                // Counts across all characters on stage, keeping only werewolves that are dead.
                StageController.AddHistory("プレイヤースペルで脱落した人狼の数を確認します。");
                var deadWolves = StageController.Singleton.CharactersOnStage.FindAll(c => c.RoleType == RoleType.Werewolf && c.Status.IsDead).Count;
                StageController.Singleton.AddMessage("これまでに脱落した人狼の数は" + deadWolves + "匹です。");
                // The tag records the count, for example 脱落狼(1) after one werewolf has fallen.
                History += "脱落狼(" + deadWolves + ") ";
            }
        });
        // 霊符「夢想封印」
        AddSpell(new Spell()
        {
            Id = 106,
            Name = "霊符「夢想封印」",
            ShortDescription = "前日に処刑された者の魂を呼び、指定した者にその能力を使用します",
            Description = "前日に処刑された者の魂を口寄せ、その者の役職を知ります。同時に、口寄せした者が占い師、霊媒師、騎士、人狼だった場合、その能力を使用します。例えば占い師なら相手を占い、人狼であれば相手を襲撃します。人狼を口寄せして人狼を襲撃した場合も何も起こりません。処刑された者がいない場合失敗します。",
            PowerCost = 15,
            PointCost = 6000,
            StageCountForRelease = 6,
            Action = null,
            Callback = SpellMusoFuin,
        });
    }
    public override void DailyReset()
    {
        // Snapshot of the day's punished character, read by 陰陽宝玉 and 夢想封印 when they run. The 陰陽宝玉
        // lambda reads the field at call time, not when SpellInit built it, so it sees the latest
        // value. Until this runs the field is null and both spells take their failure branch.
        punishedCharacter = StageController.Singleton.PunishedCharacter;
    }
    /// <summary>
    /// 封魔陣スペル結果処理
    /// </summary>
    /// <param name="character">判定対象</param>
    public void SpellFumajin(Character character)
    {
        // SpellConditionCoOnly ensures a claimed role, so HasRole compares the claim with the real
        // role.
        StageController.AddHistory("プレイヤースペルで" + character.NameWithRole + "の嘘を確認します。");
        var message = character.Name;
        if (character.HasRole(character.SelfStyledRoleType))
        {
            message += "は嘘をついていません。";
            // 〇 records an honest claim and ● a false one in History.
            History += "CO判定(" + character.NameInShort + "〇) ";
        }
        else
        {
            message += "は嘘をついています。";
            History += "CO判定(" + character.NameInShort + "●) ";
        }
        StageController.Singleton.AddMessage(message);
    }
    /// <summary>
    /// 陰陽印スペル結果処理
    /// </summary>
    public void SpellYouin()
    {
        StageController.AddHistory("プレイヤースペルで昨晩に襲撃で脱落した者の役職を調べます。");
        // A null BittenCharacter means no victim last night and is recorded as ― instead of a role
        // name.
        var bitten = StageController.Singleton.BittenCharacter;
        if (bitten == null)
        {
            StageController.Singleton.AddMessage("昨晩の被害者はいません。");
            History += "被襲撃確認(―)";
        }
        else
        {
            var str = bitten.Role.Name;
            StageController.Singleton.AddMessage("昨晩の被害者は" + str + "でした。");
            History += "被襲撃確認(" + str + ")";
        }
    }
    /// <summary>
    /// 陰陽鬼神玉スペル結果処理
    /// </summary>
    /// <param name="character">判定対象</param>
    public void SpellOnmyouKishinDama(Character character)
    {
        // Null comes from 陰陽宝玉 when no one was punished the previous day; the callback path
        // reaches here only with dead targets because of SpellConditionDeadsOnly.
        if (character != null)
        {
            StageController.AddHistory("プレイヤースペルで" + character.NameWithRole + "の霊媒を行います。");
            // The shaman-style result string comes from the role type and is both shown and stored
            // after the short name.
            string str = character.RoleType.IsWerewolfAsShamanStr;
            StageController.Singleton.AddMessage(character.Name + "の霊媒結果は" + str + "でした。");
            History += "霊媒(" + character.NameInShort + str + ") ";
        }
        else
        {
            StageController.Singleton.AddMessage("プレイヤースペルで霊媒を行いましたが、失敗しました。");
            History += "霊媒(失敗) ";
        }
    }
    /// <summary>
    /// 夢想封印スペル結果処理
    /// </summary>
    /// <param name="character">判定対象</param>
    public void SpellMusoFuin(Character character)
    {
        // Without a punished character the spell fails before the chosen target is touched.
        if (punishedCharacter == null)
        {
            StageController.Singleton.AddMessage("プレイヤースペルで口寄せを行いましたが、失敗しました。");
            History += "口寄(失敗) ";
            return;
        }

        // Shared History prefix holding the punished character and its role; each branch appends
        // the target's short name or ― and then the closing parenthesis.
        var key = "口寄(" + punishedCharacter.NameInShort + "," + punishedCharacter.Role.NameInShort + ",";
        StageController.AddHistory("プレイヤースペルで" + punishedCharacter.NameWithRole + "の口寄せを行います。");
        StageController.Singleton.AddMessage(punishedCharacter.NameWithRole + "を口寄せました");
        // Only the seer, shaman, knight and werewolf roles have an effect; any other role reaches
        // the last branch and records ―.
        if (punishedCharacter.RoleType == RoleType.Seer)
        {
            // The return value of Seer.See is appended to History right after the target's short
            // name.
            var hasWerewolf = Seer.See(character);
            History += key + character.NameInShort + hasWerewolf + ") ";
        }
        else if (punishedCharacter.RoleType == RoleType.Shaman)
        {
            // Shaman use needs a dead target, the opposite of the knight and werewolf branches,
            // which need a living one.
            if (character.Status.IsDead)
            {
                var str = character.RoleType.IsWerewolfAsShamanStr;
                StageController.Singleton.AddMessage(character.Name + "の霊媒を行い、結果は" + str + "です。");
                History += key + character.NameInShort + str + ") ";
            }
            else
            {
                StageController.Singleton.AddMessage(character.Name + "はまだ退場していないため、霊媒は失敗しました。");
                History += key + "―) ";
            }
        }
        else if (punishedCharacter.RoleType == RoleType.Knight)
        {
            if (character.Status.IsDead)
            {
                StageController.Singleton.AddMessage(character.Name + "は既に退場しているため、護衛は失敗しました。");
                History += key + "―) ";
            }
            else
            {
                // Defends with Self as the defender, as SpellDefenceCallback does.
                character.Role.Defended(Self);
                History += key + character.NameInShort + ") ";
                StageController.Singleton.AddMessage("プレイヤースペルで" + character.Name + "の護衛を行います。");
            }
        }
        else if (punishedCharacter.RoleType == RoleType.Werewolf)
        {
            if (character.Status.IsDead)
            {
                StageController.Singleton.AddMessage(character.Name + "は既に退場しているため、襲撃は失敗しました。");
                History += key + "―) ";
            }
            else
            {
                StageController.Singleton.AddMessage(character.Name + "を襲撃しました。");
                History += key + character.NameInShort + ") ";
                // The message and History are written before the bite, and the result of Bitten is
                // not checked here.
                character.Role.Bitten(Self);
            }
        }
        else
        {
            StageController.Singleton.AddMessage(punishedCharacter.Role.Name + "には使用できる能力がありません。");
            History += key + "―) ";
        }

    }
}

/// <summary>
/// メインプレイヤー・霖之助
/// </summary>
public class Rinnnosuke : Player
{
    /// <summary>
    /// Assigns only LifeMax, so on a new object PowerMax, PowerInit and both recovery rates are 0
    /// before skill bonuses.
    /// </summary>
    protected override void ParamInit()
    {
        LifeMax = 5;
    }

    /// <summary>
    /// Adds no spells; Spells stays empty and only the shared skills from SkillInit are offered.
    /// </summary>
    protected override void SpellInit()
    {

    }
}
/// <summary>
/// メインプレイヤー・咲夜
/// </summary>
public class Sakuya : Player
{
    /// <summary>
    /// 幻惑ミスディレクションの残存可否
    /// </summary>
    private bool missDirect;
    /// <summary>
    /// Same base numbers as Reimu; skill bonuses are added on top during OnLoaded.
    /// </summary>
    protected override void ParamInit()
    {
        LifeMax = 2;
        PowerMax = 10;
        PowerInit = 0;
        PowerRecoveryPerDay = 1;
        PowerRecoveryPerStage = 1;
    }

    protected override void SpellInit()
    {
        // 奇術「ミスディレクション」
        AddSpell(new Spell()
        {
            Id = 301,
            Name = "奇術「ミスディレクション」",
            ShortDescription = "選択した一人を奇術で護衛し、今晩の襲撃から守ります（騎士と同じ効果）",
            Description = "選択した一人を奇術で護衛し、その日の襲撃から守ります（騎士と同じ効果）。発動した瞬間から効果を発揮し、プレイヤーが脱落した場合も効果が継続します。呪殺など、物理的な攻撃以外には効果がありません。",
            PowerCost = 3,
            PointCost = 0,
            Action = null,
            Callback = SpellDefenceCallback,
            CallbackCondition = SpellConditionAlivesOnly,
            Gotten = true,
        });
        // 幻象「ルナクロック」
        AddSpell(new Spell()
        {
            Id = 302,
            Name = "幻象「ルナクロック」",
            ShortDescription = "夜の間の時間を操り、全員を今晩の襲撃から守ります",
            Description = "夜の間の時間を操り、スペルを使用した日の夜、全員を人狼の襲撃から守ります。発動した瞬間から効果を発揮し、プレイヤーが脱落した場合も効果が継続します。呪殺など、物理的な攻撃以外には効果がありません。",
            PowerCost = 10,
            PointCost = 1000,
            Action = SpellLunaClock,
        });
        // メイド秘技「操りドール」
        AddSpell(new Spell()
        {
            Id = 307,
            Name = "メイド秘技「操りドール」",
            ShortDescription = "人狼による今晩の襲撃を自分に惹き付けます",
            Description = "スペルを使用した日の夜、人狼による襲撃を自分にします。処刑よりも前に自身が脱落した場合、効果がリセットされます。処刑の後に自身が脱落した場合は、効果が継続します。",
            PowerCost = 10,
            PointCost = 2000,
            Action = () =>
            {
                // Points the werewolves' target at the player's character; SpellKill sets it back
                // to null when that character is dead after a punishment.
                Werewolf.AimedCharacter = StageController.Singleton.PlayCharacter;
                StageController.Singleton.AddMessage("プレイヤースペルで人狼の襲撃を惹きつけました。");
                History += "襲撃引付 ";
            },
        });
        // 時符「プライベートスクウェア」
        AddSpell(new Spell()
        {
            Id = 305,
            Name = "時符「プライベートスクウェア」",
            ShortDescription = "時間を止めて、本日の処刑を失敗させます",
            Description = "時間を止めて、その日の処刑を失敗させます。ただし「夜霧の幻影殺人鬼」による処刑は可能です。",
            PowerCost = 5,
            PointCost = 3000,
            Action = () =>
            {
                StageController.Singleton.AddMessage("プレイヤースペルで今晩の処刑を妨害します。");
                // Sets CanPunish to false on the stage controller; nothing here sets it back.
                StageController.Singleton.CanPunish = false;
                History += "処刑妨害 ";
            },
        });
        // 幻葬「夜霧の幻影殺人鬼」
        AddSpell(new Spell()
        {
            Id = 303,
            Name = "幻葬「夜霧の幻影殺人鬼」",
            ShortDescription = "その場で一人を処刑します。霊媒の対象にはなりません。",
            Description = "その場で指定した一人を即座に処刑します。相手は霊媒の対象にはなりません。通常の処刑と同様、猫又の呪いなど、処刑の副作用があれば発動します。",
            PowerCost = 10,
            PointCost = 4000,
            StageCountForRelease = 2,
            Action = null,
            Callback = SpellKill,
            CallbackCondition = SpellConditionAlivesOnly,
        });
        // 幻幽「ジャック・ザ・ルドビレ」
        AddSpell(new Spell()
        {
            Id = 306,
            Name = "幻幽「ジャック・ザ・ルドビレ」",
            ShortDescription = "血の匂いを嗅ぎ分け、生存している狼の数を把握します",
            Description = "血の匂いを嗅ぎ分け、まだ残っている人狼の数を把握します。",
            PowerCost = 10,
            PointCost = 5000,
            StageCountForRelease = 4,
            Action = () =>
            {
                StageController.AddHistory("プレイヤースペルで残りの人狼の数を確認します。");
                // Counts living characters with HasRole for werewolf, rather than the RoleType
                // comparison used by 八方鬼縛陣.
                var wolves = StageController.Singleton.Alives.FindAll(c => c.HasRole(RoleType.Werewolf)).Count;
                StageController.Singleton.AddMessage(wolves + "匹の人狼が残っているようです。");
                History += "残狼確認(" + wolves + ") ";
            },
        });
        // 奇術「幻惑ミスディレクション」
        AddSpell(new Spell()
        {
            Id = 304,
            Name = "奇術「幻惑ミスディレクション」",
            ShortDescription = "錯覚を起こし、一度だけ自分への襲撃を避けつつ、襲撃者を暴きます",
            Description = "奇術で錯覚を起こし、そのステージの中で一度だけ、自分への人狼の襲撃を回避します。その際、人狼の一人の正体を暴きます。",
            PowerCost = 15,
            PointCost = 6000,
            StageCountForRelease = 6,
            Action = () =>
            {
                // Arms the one-time dodge, which takes effect only when Bitten sees the flag; no
                // History entry is written here.
                missDirect = true;
                StageController.Singleton.AddMessage("プレイヤースペルで人狼に罠を仕掛けました。");
            },
        });
    }
    protected override void OnReset()
    {
        // Clears an unused dodge so it does not carry into the next stage.
        missDirect = false;
    }
    /// <summary>
    /// 被襲撃時処理
    /// </summary>
    /// <param name="wolf">人狼</param>
    /// <returns>襲撃の成功可否</returns>
    public override bool Bitten(Character wolf)
    {
        // While armed, the first bite is absorbed: the attacker's name is shown, the flag is
        // cleared so it works only once, and false reports the attack as failed without consulting
        // the role.
        if (missDirect)
        {
            StageController.Singleton.AddMessage("プレイヤーが人狼の襲撃を受けましたが、スペルにより無事でした。");
            StageController.Singleton.AddMessage("襲撃者は" + wolf.Name + "でした。");
            missDirect = false;
            return false;
        }
        return base.Bitten(wolf);
    }
    /// <summary>
    /// ルナクロックスペル結果処理
    /// </summary>
    public void SpellLunaClock()
    {
        // Defends each character in AlivesInAppearance, with Self as the defender.
        foreach (var character in StageController.Singleton.AlivesInAppearance)
            character.Role.Defended(Self);
        StageController.Singleton.AddMessage("プレイヤースペルで全員の護衛を行います。");
        History += "護衛(全体) ";
    }
    /// <summary>
    /// 夜霧の幻影殺人鬼スペル結果処理
    /// </summary>
    /// <param name="character">判定対象</param>
    public void SpellKill(Character character)
    {
        StageController.Singleton.AddMessage("プレイヤースペルで" + character.Name + "を処刑します。");
        // Punish runs first so that the death check below sees its result.
        StageController.Singleton.Punish(character);
        History += "処刑(" + character.NameInShort + ") ";
        // If this punishment left the player's own character dead while the werewolves' aim, set
        // by 操りドール, still points at it, the aim is set back to null and the reset is logged.
        if(StageController.Singleton.PlayCharacter.Status.IsDead && StageController.Singleton.PlayCharacter == Werewolf.AimedCharacter)
        {
            StageController.AddHistory("人狼の襲撃対象がリセットされました。");
            Werewolf.AimedCharacter = null;
        }
    }
}
