public partial class Fox : Psycho
{
    internal override string NameInShort
    {
        get { return "狐"; }
    }

    public override RoleType GetRoleType()
    {
        return RoleType.Fox;
    }

    /// <summary>
    /// 襲撃対象になった場合、狐の存生が決定する
    /// </summary>
    /// <param name="wolf"></param>
    public override bool Bitten(Character wolf)
    {
        // A bite never kills this role. The event is only logged and false is returned, the same
        // value Role.Bitten gives when a guard prevents death.
        StageController.AddHistory(Self.NameWithRole + "が人狼の襲撃を受けましたが、無事でした。");
        UnityEngine.Debug.Log("Bite fox: " + Self.Name);
        return false;
    }

    /// <summary>
    /// Being divined kills the fox if it is still alive. Either way, the seer still gets the role
    /// type's IsWerewolfAsSeer flag.
    /// </summary>
    public override bool Seen(Character seer)
    {
        if (!Self.Status.IsDead)
        {
            StageController.AddHistory(Self.NameWithRole + "が占われました。呪殺が発動します。");
            StageController.Singleton.Kill(Self);
        }
        else
        {
            StageController.AddHistory(Self.NameWithRole + "が占われましたが、既に退場していました。");
        }
        

        return GetRoleType().IsWerewolfAsSeer;
    }
    
    /// <summary>
	/// 狐陣営が生存していれば狐陣営の勝利とする
	/// </summary>
	/// <param name="result"></param>
	/// <returns></returns>
	public static StageResult Judge(StageResult result)
    {
		// Counts living characters that pass HasRole. One such character replaces the incoming
		// result with FoxWin; otherwise the caller's result, possibly null, passes through
		// unchanged.
		int aliveFoxCount = StageController.Singleton.Alives.FindAll(HasRole).Count;
		if (0 < aliveFoxCount)
		{
			return StageResult.FoxWin;
		}

        return result;
    }

    /// <summary>
    /// Groups Fox with Senko, Tenko and Kuuko as one camp, for Judge's count.
    /// </summary>
    public static bool HasRole(Character character)
    {
        return character.HasRole(RoleType.Fox, RoleType.Senko, RoleType.Tenko, RoleType.Kuuko);
    }
}
