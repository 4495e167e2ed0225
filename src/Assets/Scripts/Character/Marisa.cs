/// <summary>
/// メインプレイヤー・魔理沙
/// </summary>
public class Marisa : Player
{
    /// <summary>
    /// Marisa has two lives and up to 10 power. Her power starts at 0 and she regains 1 per day and
    /// 1 per stage.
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
    /// Her one spell, id 201, costs 5 power and no points. It is owned from the start because
    /// Gotten is true, and it works through Callback, with only living characters as targets.
    /// </summary>
    protected override void SpellInit()
    {
        // 魔符「スターダストレヴァリエ」
        AddSpell(new Spell()
        {
            Id = 201,
            Name = "魔符「スターダストレヴァリエ」",
            ShortDescription = "星の光で選択した一人を照らし、人狼かどうかを調べます（占い師と同じ効果）",
            Description = "星の光で選択した一人を照らし、人狼かどうかを調べます（占い師と同じ効果）。狐を照らした場合は呪殺します。既に退場した相手は選べません。",
            PowerCost = 5,
            PointCost = 0,
            Action = null,
            Callback = SpellStardust,
            CallbackCondition = SpellConditionAlivesOnly,
            Gotten = true,
        });
    }

    /// <summary>
    /// スターダストレヴァリエスペル結果処理
    /// </summary>
    /// <param name="character">判定対象</param>
    public void SpellStardust(Character character)
    {
        // The history line puts the Seer.See result right after the target's short name.
        StageController.AddHistory("プレイヤースペルで" + character.NameWithRole + "の占いを行います。");
        History += "占い(" + character.NameInShort + Seer.See(character) + ") ";
    }
}
