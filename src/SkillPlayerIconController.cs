/*
 * A player icon in the skill scene that holds the PlayerData SkillController reads. Image fetches
 * the Image component on each access, and SkillController changes its alpha to mark the selection.
 */
using UnityEngine;
using UnityEngine.UI;

public class SkillPlayerIconController : MonoBehaviour
{
    /// <summary>
    /// このボタンのプレイヤーのデータ
    /// </summary>
    public PlayerData PlayerData;

    /// <summary>
    /// Imageボタン
    /// </summary>
    public Image Image
    {
        get
        {
            return gameObject.GetComponent<Image>();
        }
    }
}
