/*
 * Holds one character's identity, hidden role and public state. The real role lives in Role, while
 * a claimed role and the day it was made are stored separately. Awake starts the character alive,
 * with no claim (day -1) and an empty partner list; Reset clears only the protection flag.
 * SetSelfStyledRole needs Button to be assigned first, because it shows the claim icon on that
 * button. Sorting compares role sort indexes.
 */
using System.Collections.Generic;
using UnityEngine;

public class Character : MonoBehaviour, System.IComparable<Character>
{
    public string Name;
    public Sprite FaceImage;
    public Sprite NameImage;

    /// <summary>
    /// プレイヤー表示名
    /// </summary>
    public string NameInShort
    {
        get
        {
            // Takes the first character of Name, so Name must be non-empty.
            return Name.Substring(0, 1);
        }
    }

    /// <summary>
    /// 表示名
    /// </summary>
    public string NameWithRole
    {
        get
        {
            return Name + "(" + Role.Name + ")";
        }
    }

    /// <summary>
    /// 役職
    /// </summary>
    public Role Role
    {
        get;
        set;
    }

    /// <summary>
    /// 役職
    /// </summary>
    public RoleType RoleType
    {
        get
        {
            return Role.GetRoleType();
        }
    }

    /// <summary>
    /// 自己申告した役職
    /// </summary>
    public RoleType SelfStyledRoleType
    {
        get;
        private set;
    }

    /// <summary>
    /// 自己申告した日
    /// </summary>
    public int DayOfSelfStyled
    {
        get;
        private set;
    }

    /// <summary>
    /// 対応を行うボタン
    /// </summary>
    public CharacterButtonController Button
    {
        get;
        set;
    }

    /// <summary>
    /// 襲撃対象を保護された否かのフラグ
    /// </summary>
    public bool IsDefenced
    {
        get;
        set;
    }

    /// <summary>
    /// 生存状態
    /// </summary>
    public CharacterStatus Status
    {
        get;
        set;
    }

    public List<Character> Partners
    {
        get;
        set;
    }

    /// <summary>
    /// 狐が能力行使によって死んだか否かの判定を行う
    /// </summary>
    public bool IsFoxFired
    {
        get;
        set;
    }

    private void Awake()
    {
        Status = CharacterStatus.Alive;
        SelfStyledRoleType = null;
        // -1 marks that no claim has been made yet.
        DayOfSelfStyled = -1;
        Partners = new List<Character>();
    }

    public void Reset()
    {
        IsDefenced = false;
    }

    public bool HasRole(params RoleType[] roleTypes)
    {
        // True if the real role type equals any argument; called with no arguments it returns
        // false.
        foreach (var type in roleTypes)
        {
            if (RoleType == type)
            {
                return true;
            }
        }
        return false;
    }

    public void SetSelfStyledRole(RoleType role)
    {
        SelfStyledRoleType = role;
        // Button must already be set, which CharacterButtonController.SetCharacter does; otherwise
        // this line fails.
        Button.ComingOutImage.sprite = role.COIcon;
        Button.ComingOutImage.Enable();
        // Records the stage's current day; a later claim overwrites both the type and the day.
        DayOfSelfStyled = StageController.Singleton.DayNum;
    }

    public bool HasSelectableRole()
    {
        // The null check comes first, so a character with no claim is never selectable.
        return SelfStyledRoleType != null && SelfStyledRoleType.IsSelectable;
    }

    /// <summary>
    /// 役職順で並び替える
    /// </summary>
    public int CompareTo(Character other)
    {
        // Sorts ascending by role SortIndex; a negative result puts this character first.
        return this.RoleType.SortIndex - other.RoleType.SortIndex;
    }

    public override string ToString()
    {
        var	result = NameWithRole + " ";
        if (SelfStyledRoleType == null)
        {
            // Text is "非CO" when there is no claim, otherwise the claimed role name plus "CO",
            // followed by the status name.
            result += "非CO ";
        }
        else
        {
            result += SelfStyledRoleType.Name + "CO ";
        }
        result += Status.Name;

        return result;
    }
}
