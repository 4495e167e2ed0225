/*
 * Implements the role that strikes back when removed. Punished passes the living characters (as
 * they appear) to OnPunished, which picks one at random and either curses or kills it. OnBitten
 * kills the cat and then curses or kills the biting wolf, unless the cat is guarded. Both helpers
 * are static and take the cat and a flag that chooses Carse over Kill.
 */
using System.Collections.Generic;

/// <summary>
/// 昼に処刑された場合、
/// ランダムに選択された集合Candidateが呪いによって死亡する。
/// 処刑以外で人狼襲撃対象になった場合、
/// 襲撃、対象双方が死亡する。
/// </summary>
public class Cat : Role
{
    internal override string NameInShort
    {
        get { return "猫"; }
    }

    public override RoleType GetRoleType()
    {
        return RoleType.Cat;
    }

    public override bool SelfStyledAsCat()
    {
        return true;
    }

    public override void Punished()
    {
        List<Character> candidates = StageController.Singleton.AlivesInAppearance;
		OnPunished(Self, true, candidates);
    }

	public static void OnPunished(Character cat, bool carse, List<Character> candidates)
	{
		// With an empty candidate list no target is drawn and the failed curse is only logged.
		if (0 < candidates.Count)
		{
			StageController.AddHistory(cat.NameWithRole + "が処刑されたため、呪いが発動します。");
			var target = candidates.GetRandom();
			if (carse)
			{
				StageController.Singleton.Carse(target);
			}
			else
			{
				StageController.Singleton.Kill(target);
			}
		}
		else
		{
			StageController.AddHistory(cat.NameWithRole + "が処刑されましたが、対象者がいないため、呪いは失敗しました。");
		}
	}

    /// <summary>
    /// 処刑以外で襲撃対象の場合、襲撃した人狼と自分が死亡する
    /// ただし護衛対象の場合は何も起こらない
    /// </summary>
    /// <param name="wolf"></param>
    public override bool Bitten(Character wolf)
    {
		return OnBitten(Self, wolf, true);
    }

	/// <summary>
	/// Returns true only when the cat died. The cat is killed before the wolf is cursed or killed.
	/// </summary>
	public static bool OnBitten(Character cat, Character wolf, bool carse)
	{
		if (!cat.IsDefenced)
		{
			StageController.AddHistory(cat.NameWithRole + "が人狼の襲撃を受けました。");
			StageController.Singleton.Kill(cat);
			StageController.AddHistory("人狼が" + cat.NameWithRole + "を襲撃したため、呪いが発動します。");
			if (carse)
			{
				StageController.Singleton.Carse(wolf);
			}
			else
			{
				StageController.Singleton.Kill(wolf);
			}
			return true;
		}
		else
		{
			StageController.AddHistory(cat.NameWithRole + "が人狼の襲撃を受けましたが、護衛により無事でした。");
			return false;
		}
	}
}
