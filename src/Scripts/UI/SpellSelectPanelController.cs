/*
 * Shows the current player's obtained spells as buttons, lets the player highlight one, and casts
 * it on confirmation. OnShown builds a button for each obtained spell, SetSpell tracks the
 * highlighted one, and CallSelectedSpell closes the panel and casts. OnClosing destroys the
 * buttons that OnShown built.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SpellSelectPanelController : UIPanelController
{
    public Image PlayerImage;
    public Transform SpellPrefabParent;
    public GameObject SpellPanelPrefab;

    public Button OkButton;

    public SpellButtonController SelectedSpellButton { get; private set; }

    List<GameObject> spellPanelList = new List<GameObject>();

    public void ShowSpellPanel()
    {
        // Opens only when the focused character is the living current player and a spell list
        // exists.
        if (DetailsPanelController.Singleton.FocusedCharacter == StageSaveData.CurrentPlayer.Self
            && !StageSaveData.CurrentPlayer.Self.Status.IsDead
            && StageSaveData.CurrentPlayer.Spells  != null)
        {
            Show();
        }
    }

    protected override void OnShown()
    {
        // Stays disabled until ChangeSpell runs, so confirming requires a selection.
        OkButton.Disable();


        Player player = StageSaveData.CurrentPlayer;
        this.PlayerImage.sprite = player.Data.CharacterImage;
        this.PlayerImage.SetNativeSize();

        foreach(Spell spell in player.Spells)
        {
            if (spell.Gotten)
            {
                GameObject g = Instantiate(SpellPanelPrefab, SpellPrefabParent);
                spellPanelList.Add(g);

                SpellButtonController bc = g.GetComponent<SpellButtonController>();
                bc.SetSpell(spell);

 

                // Because && binds tighter than ||, ActionCondition is called only when it exists.
                // Spells the player cannot afford or whose condition fails are dimmed and get no
                // click listener.
                if (player.Power < spell.PowerCost || spell.ActionCondition != null && !spell.ActionCondition())
                {
                    g.GetComponent<Image>().ChangeColor(0.3f);
                }
                else
                {
                    bc.SpellSelectPanel = this;
                    Button btn = g.GetComponent<Button>();
                    btn.onClick.AddListener(bc.OnClick);
                }
            }
        }
    }

    public void SetSpell(SpellButtonController spell)
    {
        // Clicking the already selected button does nothing, so its enlarged scale is not
        // re-tweened.
        if (SelectedSpellButton != spell)
        {
            ChangeSpell(spell);
        }
    }

    void ChangeSpell(SpellButtonController spell)
    {
        if (SelectedSpellButton != null)
        {
            // The previous button shrinks back to normal while the new one grows to 1.1.
            SelectedSpellButton.transform.DOScale(1, 0.5f);
        }

        SelectedSpellButton = spell;

        OkButton.Enable();
        spell.transform.DOScale(1.1f, 0.2f);
    }

    public void CallSelectedSpell()
    {
        // The spell is read before Close, because OnClosing destroys the button objects.
        Spell spell = SelectedSpellButton.Spell;
        Close();
        spell.CallSpell();
    }

    protected override void OnClosing()
    {
        foreach (GameObject g in spellPanelList)
        {
            Destroy(g);
        }
    }
}
