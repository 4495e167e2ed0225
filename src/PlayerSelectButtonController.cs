/*
 * A player button that passes its click, together with itself, to the player select panel.
 */
using UnityEngine;

public class PlayerSelectButtonController : MonoBehaviour
{
    public PlayerData PlayerData;

    public PlayerSelectPanelController PlayerSelectPanel;

    public void OnClick()
    {
        PlayerSelectPanel.SelectPlayer(this);
    }
}
