/*
 * Base class for every role. It holds the owning character and two target choices: a published one
 * shown to others and a hidden one. SelectedCharacter resolves between them. Phase hooks default
 * to doing nothing, while DayTime clears both choices. Bitten, Seen, Defended and Punished give
 * the default outcome of being bitten, divined, guarded or executed. Publish copies the hidden
 * choice into an empty published slot and then calls OnPublished for subclass bookkeeping.
 */
using System.Collections.Generic;

public abstract class Role
{
    public Character Self { get; set; }

    /// <summary>
    /// 役職側（CO側）の表示するために役職者が選択したキャラクタ
    /// </summary>
    public Character PublishedSelectedCharacter { get; set; }

    /// <summary>
    /// 実際に役職の能力を発動させるために実際に選択したキャラクタ
    /// 役職の昼行動時にはまだ未確定のため、この段階では参照できない
    /// </summary>
    public Character HiddenSelectedCharacter { get; set; }

    /// <summary>
    /// 実際に能力を発動させ場合は表示されているキャラではなく
    /// 実際に能力発動対象となったキャラそのものを返す
    /// </summary>
    public Character SelectedCharacter
    {
        get
        {
            // The published choice wins when set: hidden A with published B gives B. The hidden
            // choice, possibly null, is returned only when nothing is published.
            if (PublishedSelectedCharacter == null)
            {
                return HiddenSelectedCharacter;
            }
            else
            {
                return PublishedSelectedCharacter;
            }
        }
    }

    public CheckResult PublishResult { get; set; }

    public virtual string Name
    {
        get
        {
            return GetRoleType().Name;
        }
    }
    
    public virtual bool SelfStyledAsSeer()
    {
        return false;
    }

    public virtual bool SelfStyledAsShaman()
    {
        return false;
    }

    public virtual bool SelfStyledAsKnight()
    {
        return false;
    }
    
    public virtual bool SelfStyledAsFreemason()
    {
        return false;
    }

    public virtual bool SelfStyledAsCat()
    {
        return false;
    }

    public virtual void Init()
    {
    }

    /// <summary>
    /// 夕方フェーズの行動
    /// </summary>
    public virtual void Twilight()
    {
    }

    /// <summary>
    /// 夜フェーズの行動
    /// </summary>
    public virtual void Night()
    {
    }

	/// <summary>
	/// 真夜中フェーズの行動
	/// </summary>
	public virtual void MidNight()
	{
	}

	/// <summary>
	/// 昼フェーズの行動
	/// </summary>
	public void DayTime()
    {
        // Clears both choices each day so no target carries over. DayTime is not virtual, so
        // subclasses cannot change this.
        PublishedSelectedCharacter = null;
        HiddenSelectedCharacter = null;
    }

    /// <summary>
    /// 朝フェーズの行動
    /// </summary>
    public virtual void Morning()
    {
    }

    /// <summary>
    /// 襲撃対象になった場合の挙動
    /// </summary>
    /// <param name="wolf"></param>
    public virtual bool Bitten(Character wolf)
    {
        // Returns true only when the bite killed this character. IsDefenced, set by Defended,
        // blocks the death and returns false.
        if (!Self.IsDefenced)
        {
            StageController.AddHistory(Self.NameWithRole + "が人狼の襲撃を受けました。");
            StageController.Singleton.Kill(Self);
            return true;
        }
        else
        {
			StageController.AddHistory(Self.NameWithRole + "が人狼の襲撃を受けましたが、護衛により無事でした。");
            return false;
        }
    }

    /// <summary>
    /// 占い対象になった場合の挙動
    /// </summary>
    /// <param name="seer"></param>
    public virtual bool Seen(Character seer)
    {
        // A character with IsFoxFired dies when divined unless already dead. The seer's verdict
        // comes from IsWerewolfAsSeer regardless of that death.
        if (Self.IsFoxFired && !Self.Status.IsDead)
        {
            StageController.AddHistory(Self.NameWithRole + "に灯った狐火が突如として燃え広がりました。");
            StageController.Singleton.Kill(Self);
        }
        return GetRoleType().IsWerewolfAsSeer;
    }
    
    /// <summary>
    /// 護衛対象になった場合の挙動
    /// </summary>
    public virtual void Defended(Character knight)
    {
        Self.IsDefenced = true;
    }
    
    /// <summary>
    /// 処刑された場合の挙動
    /// </summary>
    public virtual void Punished()
    {
    }

    /// <summary>
    /// 選択したキャラクタを公開し、結果を確定する
    /// </summary>
    public void Publish()
    {
        // An existing published choice is kept; the hidden one only fills an empty slot.
        // OnPublished then runs with SelectedCharacter settled.
        if (PublishedSelectedCharacter == null)
        {
            PublishedSelectedCharacter = HiddenSelectedCharacter;
        }
        OnPublished();
    }

    protected virtual void OnPublished()
    {
    }
    
    public string GetSelectedHistoryString()
    {
		var history = GetSelectedHistory();
        // A null or empty history yields an empty string.
        if (history == null || history.Count == 0)
        {
            return string.Empty;
        }

        string ret = string.Empty;
		foreach (var r in history)
        {
			// Each result's Status is followed by a space, so two results leave a trailing space.
			ret += r.Status + " ";
        }
        return ret;
    }
    
    public virtual List<CheckResult> GetSelectedHistory()
    {
        // The default is a fresh empty list, so only overriding roles such as Knight report
        // history.
        return new List<CheckResult>();
    }

    public virtual string GetCoString()
    {
        return Name + "CO";
    }

    public abstract RoleType GetRoleType();
    internal abstract string NameInShort { get; }
}
