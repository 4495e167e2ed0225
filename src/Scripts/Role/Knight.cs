/*
 * Knight role. In twilight it picks a guard target unless one is already published. At night it
 * marks that target guarded through Role.Defended. On publication it appends the target to
 * SelectedHistory. SelectDefended holds the choosing logic.
 */
using System.Collections.Generic;

/// <summary>
/// 夜の間、自分以外から選択して護衛する。
/// 護衛に成功すれば、人狼の襲撃対象を守護する
/// </summary>
public class Knight : Role
{
    internal override string NameInShort
    {
        get { return "騎"; }
    }

    public override bool SelfStyledAsKnight()
    {
        return true;
    }

    public override RoleType GetRoleType()
    {
        return RoleType.Knight;
    }

    public override void Twilight()
    {
        // Fills the hidden choice only when no published one exists. SelectedCharacter would
        // prefer the published one anyway.
        if (PublishedSelectedCharacter == null)
        {
            HiddenSelectedCharacter = SelectDefended(Self);
        }
    }

    public override void Night()
    {
        StageController.AddHistory( Self.NameWithRole + "が" + SelectedCharacter.NameWithRole + "の護衛を開始しました。");
        SelectedCharacter.Role.Defended(Self);
    }

	protected override void OnPublished()
	{
		// 護衛の場合は選択された全ての回数を記憶する
		if (SelectedCharacter != null)
		{
			PublishResult = new CheckResult() { Target = SelectedCharacter };
			SelectedHistory.Add(PublishResult);
		}
		else
		{
			// 事情により護衛出来なかった場合はnullにする
			PublishResult = null;
		}
	}

	public static Character SelectDefended(Character self)
	{
		var characters = StageController.Singleton.AlivesInAppearance;

		var candidates = characters.FindAll(c => c != self);

		// Removes the targets already announced by every character claiming Knight, and the
		// executed character, from the candidates.
		foreach (Character knight in characters.FindAll(c => c.SelfStyledRoleType == RoleType.Knight))
		{
			candidates.Remove(knight.Role.PublishedSelectedCharacter);
		}
		candidates.Remove(StageController.Singleton.PunishedCharacter);

		// Prefers a claimed Seer, then a claimed Shaman, each via RoleType.Select with 80 as its
		// percent argument. With no candidates left the knight returns itself; otherwise it
		// returns a random candidate.
		Character target = RoleType.Seer.Select(candidates, 80);
		if (target != null)
		{ return target; }

		target = RoleType.Shaman.Select(candidates, 80);
		if (target != null)
		{ return target; }

		if (candidates.Count == 0)
		{
			return self;
		}

		return candidates.GetRandom();
	}

	public List<CheckResult> SelectedHistory = new List<CheckResult>();

	public override List<CheckResult> GetSelectedHistory()
	{
		return SelectedHistory;
	}

}
