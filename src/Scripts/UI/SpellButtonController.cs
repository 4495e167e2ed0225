using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Displays one spell's name, cost and short description, and on click reports itself to the panel
/// that owns it.
/// </summary>
public class SpellButtonController : MonoBehaviour
{
    public SpellSelectPanelController SpellSelectPanel { get; set; }

    public Spell Spell { get; private set; }

    public Text SpellName;
    public Text SpellCost;
    public Text SpellDescription;

    public void OnClick()
    {
        // The panel sets this only for usable spells, so a greyed-out button has no owner.
        if (SpellSelectPanel != null)
        {
            SpellSelectPanel.SetSpell(this);
        }
    }

    public void SetSpell(Spell spell)
    {
        this.Spell = spell;
        SpellName.text = spell.Name;
        SpellCost.text = spell.PowerCost.ToString();
        SpellDescription.text = spell.ShortDescription;
    }
}
