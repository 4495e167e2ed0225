/// <summary>
/// A role whose factories set two difficulty flags: normal neither, hard roar, lunatic both. On
/// execution, roar runs first. If some living character still holds the Doll role, it logs a
/// message and flips the shared RoleType.Doll flags, at most once. Sacrifice then kills one random
/// eligible living character unless defended.
/// </summary>
public class Doll : Role
{
    internal override string NameInShort
    {
        get { return "形"; }
    }

	public static Doll GenerateAsNormal()
	{
		return new Doll() { CanRoar = false, CanSacrifice = false };
	}

	public static Doll GenerateAsHard()
	{
		return new Doll() { CanRoar = true, CanSacrifice = false };
	}

	public static Doll GenerateAsLunatic()
	{
		return new Doll() { CanRoar = true, CanSacrifice = true };
	}

	public bool CanRoar { get; private set; }

	public bool CanSacrifice { get; private set; }

	public override RoleType GetRoleType()
    {
        return RoleType.Doll;
    }

	public override void Punished()
	{
		// 咆哮可能かつ未公開で、他の存命個体が居るか
		if (CanRoar && !RoleType.Doll.IsOutOfBitten)
		{
			// The roar needs a living Doll to remain; with none, the shared flags stay unchanged.
			if (StageController.Singleton.Alives.Find(c => c.HasRole(RoleType.Doll)) != null)
			{
				StageController.AddHistory(Self.NameWithRole + "が処刑されたため、残った人形が人狼に正体を打ち明けました。");
				RoleType.Doll.IsOutOfBitten = true;
				RoleType.Doll.IsAlly = false;
			}
		}

		// 自爆可能な場合は処刑による自爆
		if (CanSacrifice)
		{
			// Roar runs first, so once it sets RoleType.Doll.IsOutOfBitten, Doll holders are
			// excluded from this pick.
			Character victim = StageController.Singleton.Alives.FindRandom(c => !c.RoleType.IsOutOfBitten);
			if (victim != null)
			{
				// A defended victim survives, but the self-destruct is still logged.
				if (!victim.IsDefenced)
				{
					StageController.AddHistory(Self.NameWithRole + "が最期に" + victim.NameWithRole + "を巻き込み自爆しました。");
					StageController.Singleton.Kill(victim);
				}
				else
				{
					StageController.AddHistory(Self.NameWithRole + "が最期に自爆しましたが、" + victim.NameWithRole + "は護衛されており無事でした。");
				}
			}
			else
			{
				StageController.AddHistory(Self.NameWithRole + "が処刑されましたが、対象者がいないため、自爆は失敗しました。");
			}
		}
	}
}
