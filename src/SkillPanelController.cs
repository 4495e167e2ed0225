/*
 * One entry in the skill list. SetSkill stores the skill, shows its raw name and hides the gotten
 * mark unless the skill is owned. A click reports the panel to SkillController.Singleton, which
 * handles the selection.
 */
using UnityEngine;
using UnityEngine.UI;

public class SkillPanelController : MonoBehaviour
{

    public Text SkillText;
    public Text CostText;
    public Image GottenMark;

    public Skill Skill;

    public void SetSkill(Skill skill)
    {
        Skill = skill;
        SkillText.text = skill.Name;
        if (!skill.Gotten) { GottenMark.Disable(); }

    }

    public void OnSelected()
    {
        SkillController.Singleton.SetSkill(this);
    }

}
