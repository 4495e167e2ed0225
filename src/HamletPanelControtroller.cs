/*
 * Shows one hamlet as a selectable entry. SetHamlet fills the thumbnail and texts, ShowClearIcon
 * marks players with a positive high score, and OnSelected passes the click to the parent panel,
 * which must be assigned.
 */
using UnityEngine;
using UnityEngine.UI;

public class HamletPanelControtroller : MonoBehaviour
{
    public Hamlet Hamlet;
    public Image GmThumbnailImage;
    public Text HamletName;
    public Text HamletDetails;
    public PlayerDataController[] Players;
    internal string EventId { get; set; }
    internal HamletSelectPanelBaseController ParentPanel { get; set; }

    public void SetHamlet(Hamlet hamlet, string title, string desc)
    {
        Hamlet = hamlet;
        GmThumbnailImage.sprite = hamlet.GmThumbnailSprite;
        HamletName.text = title;
        HamletDetails.text = desc;
    }

    public void SetHamlet(Hamlet hamlet)
    {
        SetHamlet(hamlet, hamlet.Name, string.Empty);
    }

    /// <summary>
    /// Needs SetHamlet to have run first, since it reads Hamlet; a player whose score is zero or
    /// less is left as it was.
    /// </summary>
    internal void ShowClearIcon()
    {
        foreach (var player in Players)
        {
            if (Hamlet.GetHiScore(player.player) > 0)
            {
                player.Enable();
            }
        }
    }

    public void OnSelected()
    {
        ParentPanel.SelectHamlet(this);
    }
}
