/*
 * Plays a fake human-side role. Each SelfStyledAs method calls Disguise, which rolls a percentage
 * chance. That chance drops by 10 for each point of CountDiff for the role and grows with a
 * penalty that builds up after failed rolls. Night, MidNight and Morning set one flag each for
 * Knight, Shaman and Seer. OnPublished then builds a fake result for each set flag and appends it
 * to that role's history. Invented verdicts pass through fixed rules (player, HasNoLier, self,
 * killed, werewolf-count guard, other claimants' results) before a random black with a 30%
 * default.
 */
using System.Collections.Generic;

/// <summary>
/// 騙り率(DisguiseRateAs)に従って人間陣営の役職をCOし、
/// 偽の結果を公開する。
/// 既に同じ役職のCOが多い場合や騙りに失敗した回数に応じて
/// 騙りの発動率を調整する
/// </summary>
public class Psycho : Role
{
    internal override string NameInShort
    {
        get { return "狂"; }
    }

    /// <summary>
    /// 占い師として公開した結果の履歴
    /// </summary>
    private List<CheckResult> HistoryAsSeer = new List<CheckResult>();

    /// <summary>
    /// 霊媒師として公開した結果の履歴
    /// </summary>
    private List<CheckResult> HistoryAsShaman = new List<CheckResult>();

    /// <summary>
    /// 騎士として公開した護衛先の履歴
    /// </summary>
    private List<CheckResult> HistoryAsKnight = new List<CheckResult>();

    public int DisguiseRateAsSeer { get; set; }
    public int DisguiseRateAsShaman { get; set; }
    public int DisguiseRateAsKnight { get; set; }
    public int DisguiseRateAsCat { get; set; }
    public int DisguiseRateAsFreemason { get; set; }
	/// <summary>
	/// The three flags are set by Morning, MidNight and Night and read by OnPublished. Each is true
	/// when already claiming that role, or when unclaimed and nobody has come out as it.
	/// </summary>
	private bool disguiseSeer;
	private bool disguiseShaman;
	private bool disguiseKnight;
	/// <summary>
	/// Grows by rate/10 after each failed Disguise roll and is never reset here. For example, a
	/// failed 30% roll adds 3 to every later roll.
	/// </summary>
	private int disguiseRateDiff;

	/// <summary>
	/// Set by SelfStyledAsFreemason and printed by GetCoString.
	/// </summary>
	private Character Pair { get; set; }

    public override RoleType GetRoleType()
    {
        return RoleType.Psycho;
    }

    public override bool SelfStyledAsSeer()
    {
        bool ret = Disguise(RoleType.Seer, DisguiseRateAsSeer);
        if (!ret)
        {
            return false;
        }

        // 初回の占い結果を死亡者への白判定に差し替える
		if (1 == HistoryAsSeer.Count)
		{
			Character deadTarget = StageController.Singleton.CharactersOnStage.FindRandom(c => c.Status.IsDead);

			// 死者が居ない場合はそのままでOK
			if (deadTarget == null)
			{
				return true;
			}

			// 既に死亡者を占っている場合は白判定にする
			var firstResult = HistoryAsSeer[0];
			// The entry is mutated rather than replaced, so a result that was already published
			// changes with it.
			if (firstResult.Target == deadTarget)
			{
				firstResult.IsWerewolf = false;
				return ret;
			}

			// 他の占い師が既に占っているかをチェック : 重複数は2まで
			int alreadyCheck = 0;
			// Only living self-styled seers are counted. Once two of them have published on this
			// dead character, the original first result is kept.
			foreach (var seer in StageController.Singleton.Alives.FindAll(c => c.SelfStyledRoleType == RoleType.Seer))
			{
				if (seer.Role.PublishResult != null &&
					seer.Role.PublishResult.Target == deadTarget)
				{
					++alreadyCheck;
				}
				if (1 < alreadyCheck)
				{
					return ret;
				}
			}

			// 初回結果を差し替える
			firstResult.Target = deadTarget;
			firstResult.IsWerewolf = false;
		}

		return ret;
	}

	public override bool SelfStyledAsShaman()
    {
        return Disguise(RoleType.Shaman, DisguiseRateAsShaman);
    }

	public override bool SelfStyledAsKnight()
	{
		return Disguise(RoleType.Knight, DisguiseRateAsKnight);
	}

	public override bool SelfStyledAsCat()
    {
        // A Cat claim is attempted only when the stage has at least one cat.
        if (0 < StageController.Singleton.CatCount)
        {
            return Disguise(RoleType.Cat, DisguiseRateAsCat);
        }
        else
        {
            return false;
        }
    }

    public override bool SelfStyledAsFreemason()
    {
        if (Disguise(RoleType.Freemason, DisguiseRateAsFreemason))
        {
            //人間陣営の共鳴者は最大2つ存在できる
            int count = StageController.Singleton.CharactersOnStage.FindAll(c => c.SelfStyledRoleType == RoleType.Freemason).Count;
            // Counts every self-styled Freemason on stage. At two or more the claim fails.
            if (1 < count)
            {
                return false;
            }

            // The partner must be a character that is not alive in appearance and has no claim.
            // With none found, the claim returns false.
            Pair = StageController.Singleton.CharactersOnStage.Find(c => !c.Status.IsAliveInAppearance &&
                                                                    c.SelfStyledRoleType == null);
            return Pair != null;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Example: rate 40 with CountDiff 2 gives 20. Adding a penalty of 3 gives 23, and on failure
    /// the penalty grows by 23/10 = 2 (integer division). A rate of 0 or an existing claim returns
    /// false without rolling.
    /// </summary>
    private bool Disguise(RoleType type, int rate)
    {
        if (Self.SelfStyledRoleType != null || rate == 0)
        {
            return false;
        }

		int diff = StageController.Singleton.CountDiff(type);
		// Only a surplus of claimants lowers the rate; zero or negative diff leaves it.
		if (0 < diff)
		{
			rate -= diff * 10;
		}

		rate += DisguiseRateDiff(type);

		if(Util.Rand(rate))
        {
            UnityEngine.Debug.Log(Self.Name + " disguises " + type.Name + " : " + rate + "%");
            return true;
        }
        else
        {
			this.disguiseRateDiff += (rate / 10);
			return false;
		}
    }

	public override void Night()
	{
		disguiseKnight = (Self.SelfStyledRoleType == RoleType.Knight) ||
			(Self.SelfStyledRoleType == null && !RoleType.Knight.IsComingOuted());
	}

	public override void MidNight()
	{
		disguiseShaman = (Self.SelfStyledRoleType == RoleType.Shaman) ||
			(Self.SelfStyledRoleType == null && !RoleType.Shaman.IsComingOuted());
	}

	public override void Morning()
    {
        disguiseSeer = (Self.SelfStyledRoleType == RoleType.Seer) || 
            (Self.SelfStyledRoleType == null && !RoleType.Seer.IsComingOuted());
    }

	/// <summary>
	/// Virtual hook, so subclasses can vary the bonus by role type. The base ignores the type.
	/// </summary>
	protected virtual int DisguiseRateDiff(RoleType type)
	{
		return disguiseRateDiff;
	}

	protected override void OnPublished()
	{
		// Cleared first, so no stale result remains. If several flags are set, the later publish
		// (knight, then seer, then shaman) overwrites it.
		PublishResult = null;

		if (disguiseKnight)
		{
			PublishAsKnight();
		}

		if (disguiseSeer)
		{
			PublishAsSeer();
		}

		if (disguiseShaman)
		{
			PublishAsShaman();
		}
	}

	private void PublishAsKnight()
	{
		// With no published selection, a hidden target is chosen through Knight.SelectDefended.
		if (PublishedSelectedCharacter == null)
		{
			HiddenSelectedCharacter = Knight.SelectDefended(Self);
		}
		PublishResult = new CheckResult() { Target = SelectedCharacter };
		HistoryAsKnight.Add(PublishResult);
	}

	private void PublishAsSeer()
	{
		if (PublishedSelectedCharacter == null)
		{
			HiddenSelectedCharacter = Seer.SelectSeen(Self, HistoryAsSeer);
		}
		PublishResult = InventResultAsSeer();
		HistoryAsSeer.Add(PublishResult);
	}

	public void PublishAsShaman()
	{
		// Results come only on days with an execution, and they always target the executed
		// character.
		if (StageController.Singleton.PunishedCharacter != null)
		{
			HiddenSelectedCharacter = StageController.Singleton.PunishedCharacter;
			PublishResult = InventResultAsShaman();
			HistoryAsShaman.Add(PublishResult);
		}
	}

	private CheckResult InventResultAsSeer()
    {
        // 過去の結果と同じ結果を再度返す
		var historyResult = HistoryAsSeer.Find(r => r.Target == SelectedCharacter);
		if (historyResult != null)
        {
			return new CheckResult() { Target = SelectedCharacter, IsWerewolf = historyResult.IsWerewolf };
        }

		var common = InventResultCommon();
		if (common != null)
		{
			return common;
		}

        // 自分自身に対しては必ず○を返す
        if (SelectedCharacter == Self)
        {
            return new CheckResult() { Target = SelectedCharacter, IsWerewolf = false };
        }

        // 呪い死体など
        if (SelectedCharacter.Status == CharacterStatus.Killed)
        {
            return new CheckResult() { Target = SelectedCharacter, IsWerewolf = false };
        }

		// 狂が結果を返して全ての人狼を発見可能にならないかチェック
		int werewolfCount = StageController.Singleton.Count(RoleType.Werewolf);
		// Guard: once the fake blacks equal the werewolf count, every later result is white. For
		// example, 2 wolves and 2 blacks give white.
		int foundCount = HistoryAsSeer.FindAll(h => h.IsWerewolf.Value).Count;
		if(werewolfCount == foundCount)
        {
            return new CheckResult() { Target = SelectedCharacter, IsWerewolf = false };
        }

		// Copies another claimant's verdict on the same target when seer or shaman claims do not
		// exceed the true count.
		var trueResult = CheckTrueRoleResult();
		if (trueResult != null)
		{
			return new CheckResult() { Target = SelectedCharacter, IsWerewolf = trueResult.IsWerewolf };
		}


		// 占い師COしている人狼には黒を出しやすくする
		if ((SelectedCharacter.SelfStyledRoleType == RoleType.Seer) && 
            SelectedCharacter.HasRole(RoleType.Werewolf))
        {
			// A werewolf that claims Seer gets a 60% black chance instead of the default 30%.
			return InventResultAtRandam(60);
        }

        return InventResultAtRandam();
    }

	private CheckResult InventResultAsShaman()
    {
		var common = InventResultCommon();
		if (common != null)
		{
			return common;
		}

		// 狂が結果を返して全ての人狼を発見可能にならないかチェック
		int werewolfCount = StageController.Singleton.Count(RoleType.Werewolf);
		int foundCount = HistoryAsShaman.FindAll(h => h.IsWerewolf.Value).Count;
		// Stops one black earlier than the seer guard. With 2 wolves and 1 black already, the
		// result is white.
		if (werewolfCount == foundCount + 1)
		{
			return new CheckResult() { Target = SelectedCharacter, IsWerewolf = false };
		}

		// 霊媒が複数いて、自分以外に結果を出し終わっている場合は、まねするのがよさそう
		if (StageController.Singleton.Count(RoleType.Shaman) > 1)
        {
			// Only when at least two visible claimed shamans have already published does it copy a
			// random one's verdict.
			var alreadyResult = StageController.Singleton.AlivesInAppearance.FindAll(c => c.SelfStyledRoleType == RoleType.Shaman && c.Role.PublishResult != null);
			if (1 < alreadyResult.Count)
			{
				var copyTarget = alreadyResult.GetRandom();
				return new CheckResult() { Target = SelectedCharacter, IsWerewolf = copyTarget.Role.PublishResult.IsWerewolf };
			}
		}

		return InventResultAtRandam();
    }

	/// <summary>
	/// Rules shared by seer and shaman; null means no rule applied.
	/// </summary>
	private CheckResult InventResultCommon()
	{
		// プレイヤー本人には白を出す
		if (StageController.Singleton.PlayCharacter == SelectedCharacter)
		{
			return new CheckResult() { Target = SelectedCharacter, IsWerewolf = false };
		}

		// 嘘をつく者がいない役職には白を出す
		if (SelectedCharacter.RoleType.HasNoLier)
		{
			return new CheckResult() { Target = SelectedCharacter, IsWerewolf = false };
		}

		return null;
	}

	/// <summary>
	/// ランダムで結果を吐く
	/// </summary>
	/// <returns></returns>
	protected virtual CheckResult InventResultAtRandam()
	{
		// Default black chance of 30%; subclasses may override.
		return InventResultAtRandam(30);
	}

	protected CheckResult InventResultAtRandam(int rate)
	{
		return new CheckResult() { Target = SelectedCharacter, IsWerewolf = Util.Rand(rate) };
	}

	/// <summary>
	/// Null when unclaimed or when claiming Cat or Freemason.
	/// </summary>
	public override List<CheckResult> GetSelectedHistory()
	{
		if(Self.SelfStyledRoleType == RoleType.Seer)
		{
			return HistoryAsSeer;
		}
		else if (Self.SelfStyledRoleType == RoleType.Shaman)
		{
			return HistoryAsShaman;
		}
		else if(Self.SelfStyledRoleType == RoleType.Knight)
		{
			return HistoryAsKnight;
		}

		return null;
	}

	/// <summary>
	/// Searches claimants only when the number claiming Seer or Shaman does not exceed CountDiff's
	/// threshold. It returns the first matching entry, checking seers before shamans.
	/// </summary>
	private CheckResult CheckTrueRoleResult()
	{
		if (0 >= StageController.Singleton.CountDiff(RoleType.Seer))
		{
			foreach (Character seer in StageController.Singleton.CharactersOnStage.FindAll(c => c.SelfStyledRoleType == RoleType.Seer))
			{
				var seerResults = seer.Role.GetSelectedHistory();
				foreach(var r in seerResults)
				{
					if(r.Target == SelectedCharacter)
					{
						return r;
					}
				}
			}
		}

		if (0 >= StageController.Singleton.CountDiff(RoleType.Shaman))
		{
			foreach (Character shaman in StageController.Singleton.CharactersOnStage.FindAll(c => c.SelfStyledRoleType == RoleType.Shaman))
			{
				var shamanResults = shaman.Role.GetSelectedHistory();
				foreach (var r in shamanResults)
				{
					if (r.Target == SelectedCharacter)
					{
						return r;
					}
				}
			}
		}

		return null;
	}

	/// <summary>
	/// Empty when unclaimed; a Freemason claim also names the partner.
	/// </summary>
	public override string GetCoString()
    {
        if(Self.SelfStyledRoleType == null)
        {
            return string.Empty;
        }

        if(Self.SelfStyledRoleType == RoleType.Freemason)
        {
            return RoleType.Freemason.Name + "CO (P: " + Pair.Name + ")";
        }

        return Self.SelfStyledRoleType.Name + "CO";
    }
}
