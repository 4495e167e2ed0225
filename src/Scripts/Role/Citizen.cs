/*
 * Checks the village victory condition from the list of living characters.
 */
using System.Collections.Generic;

/// <summary>
/// 夜の終了時に人狼を始末できたら勝利。
/// </summary>
public partial class Citizen : Role
{
    internal override string NameInShort
    {
        get { return "村"; }
    }
    
    public override RoleType GetRoleType()
    {
        return RoleType.Citizen;
    }

	/// <summary>
	/// Returns WipeOut when nobody is alive, CitizenWin when no living character has the Werewolf
	/// role, and null otherwise, meaning this check gives no result yet.
	/// </summary>
	public static StageResult Judge()
	{
		List<Character> aliveCharacters = StageController.Singleton.Alives;

		// 生存者が居ない場合は負け
		if (aliveCharacters.Count == 0)
		{
			return StageResult.WipeOut;
		}
		else
		{
			int werewolfCountInAlive = aliveCharacters.FindAll(c => c.HasRole(RoleType.Werewolf)).Count;

			// 人狼が存在しなくなったら終了
			if (werewolfCountInAlive == 0)
			{
				return StageResult.CitizenWin;
			}
		}
		return null;
	}
}
