/*
 * Unity component describing one role kind. Its inspector fields hold its name, icons, claim
 * button and the flags used for divination, medium results and scoring. On Awake each instance
 * stores itself in the static field matching its Name and adds itself to AllRoleType. Those static
 * fields stay null until the matching objects have awoken. Register re-enables the claim button
 * that Awake disabled, and IsComingOuted treats an inactive button as claimed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 役職の種類を表す。
/// </summary>
public class RoleType : MonoBehaviour
{
	public int SortIndex;
    public Sprite COIcon;
    public Sprite NameImage;
    public Button ComingOutButton;
	public string Name;
	public bool IsCitizenCount;
    public bool IsAlly;
    public bool IsWerewolfAsSeer;
    public bool IsWerewolfAsShaman;
    public bool IsOutOfBitten;
    /// <summary>
    /// 役職選択時のみ利用
    /// </summary>
    public string SelectString;
    public bool IsSelectable;
    public bool HasNoLier { get; set; }
    public int Score;
    public string IsWerewolfAsSeerStr
    {
        get
        {
            // Filled mark when the seer sees a werewolf, hollow mark otherwise.
            return IsWerewolfAsSeer ? "●" : "〇";
        }
    }

    public string IsWerewolfAsShamanStr
    {
        get
        {
            return IsWerewolfAsShaman ? "●" : "〇";
        }
    }

	
	public bool IsComingOuted()
	{
		// A claimed role is one whose button object is no longer active.
		return !ComingOutButton.IsActiveObject();
	}
	

	protected virtual void Awake()
    {
        if (ComingOutButton != null)
        {
			ComingOutButton.Disable();
        }


		// Name must match one of these names exactly. Any other value throws before the instance
		// joins AllRoleType. A second object with the same Name replaces the static field, but
		// both stay in the list.
		switch (Name)
		{
			case "猫又":
				Cat = this;
				break;
			case "村人":
				Citizen = this;
				break;
			case "狐":
				Fox = this;
				break;
			case "共鳴者":
				Freemason = this;
				break;
			case "騎士":
				Knight = this;
				break;
			case "狂人":
				Psycho = this;
				break;
			case "占い師":
				Seer = this;
				break;
			case "霊媒師":
				Shaman = this;
				break;
			case "人狼":
				Werewolf = this;
				break;
			case "人形":
				Doll = this;
				break;
			case "化猫":
				Bakeneko = this;
				break;
			case "仙狐":
				Senko = this;
				break;
			case "天狐":
				Tenko = this;
				break;
			case "空狐":
				Kuuko = this;
				break;
			default:
				throw new ArgumentException(Name + " is not expected.");
		}

		AllRoleType.Add(this);
	}

	public static List<RoleType> AllRoleType = new List<RoleType>();


	public void Register()
	{
		if (ComingOutButton != null)
		{
			ComingOutButton.Enable();
		}
	}

	public Character Select(List<Character> candidates, int parcent)
    {
        // Picks among characters whose claimed role is this type, passing parcent through
        // unchanged to FindRandom.
        return candidates.FindRandom(c => c.SelfStyledRoleType == this, parcent);
    }

    public static RoleType Cat;
	public static RoleType Citizen;
	public static RoleType Fox;
	public static RoleType Freemason;
	public static RoleType Knight;
	public static RoleType Psycho;
    public static RoleType Seer;
    public static RoleType Shaman;
    public static RoleType Werewolf;

	public static RoleType Doll;

	public static RoleType Bakeneko;

	// 狐陣営
	public static RoleType Senko;
	public static RoleType Tenko;
	public static RoleType Kuuko;
}
