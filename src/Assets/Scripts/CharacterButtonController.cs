/*
 * Binds one character to a clickable UI button. SetCharacter fills the name, face and role-result
 * images and links the character back to this button. A click hands that character to the details
 * panel singleton.
 */
using UnityEngine;
using UnityEngine.UI;

public class CharacterButtonController : MonoBehaviour
{
    public Image CharImage;
    public Image DeadImage;
    public Image PunishedImage;
    public Image MarkedImage;
    public Image NameImage;
    public Image ComingOutImage;
    public Image ResultImage;

    public Character Character
    {
        get;
        private set;
    }

    // Stage.CharacterButton : Set Character
    public void SetCharacter(Character character)
    {
        Character = character;
        NameImage.sprite = character.NameImage;
        CharImage.sprite = character.FaceImage;
        ResultImage.sprite = character.RoleType.NameImage;
        // Back-link that Character.SetSelfStyledRole relies on to show the claim icon.
        character.Button = this;
    }

    /// <summary>
    /// ボタンが押された時の動作
    /// </summary>
    public void OnClick()
    {
        DetailsPanelController.Singleton.SelectCharacter(Character);
    }
}
