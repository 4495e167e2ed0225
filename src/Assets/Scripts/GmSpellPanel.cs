/*
 * Fills the GM profile panel each time it is shown. Portrait, names, race, skill and description
 * come from the current hamlet; the spell name and description come from the current stage's GM
 * spell.
 */
using UnityEngine;
using UnityEngine.UI;

public class GmSpellPanel : UIPanelController
{
    public Image GmImage;
    public Text AliasText;
    public Text FullNameText;
    public Text EngNameText;
    public Text RaceText;
    public Text SkillText;
    public Text CharacterDescriptionText;
    public Text SpellNameText;
    public Text SpellDescription;

    // Stage.Panel : Spell : OnClick Event Process
    protected override void OnShown()
    {
        var hamlet = StageSaveData.CurrentHamlet;
        var stage = StageController.Singleton.CurrentStage;

        GmImage.sprite = hamlet.GmSprite;
        // Resizes the image to the sprite's own pixel size.
        GmImage.SetNativeSize();
        AliasText.text = hamlet.GmAlias;
        FullNameText.text = hamlet.GmFullName;
        RaceText.text = "種族：" + hamlet.GmRace;
        SkillText.text = "能力：" + hamlet.GmSkill;
        CharacterDescriptionText.text = hamlet.GmDescription;
        EngNameText.text = hamlet.GmEngName;

        // Assumes the current stage has a GM spell.
        SpellNameText.text = stage.GmSpell.Name;
        SpellDescription.text = stage.GmSpell.Description;
    }
}
