/*
 * Lets the player choose a character before the hamlet list. Sliding in resets the panel, and
 * clicking a player button animates that player's portrait in and enables confirm. Confirming
 * stores the player in StageSaveData.CurrentPlayer and slides to HamletSelectPanel. selectedPlayer
 * is the only selection state, and sliding back right clears it.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class PlayerSelectPanelController : PanelController
{
    public Image SelectedPlayerImage;
    public PanelController HamletSelectPanel;
    public PlayerSelectButtonController[] Players;
    public Hamlet FlagHamlet;
    public Button PlayerSelectedButton;

    private PlayerSelectButtonController selectedPlayer;

    public CanvasGroup SelectedPlayerCanvas
    {
        get
        {
            return SelectedPlayerImage.gameObject.GetComponent<CanvasGroup>();
        }
    }

    protected override void OnSlidedLeft()
    {
        if (!MainPlayerIsOpened())
        {
            // While the main player is not opened, every player button is disabled.
            foreach (var item in Players)
            {
                item.Disable();
            }
        }

        PlayerSelectedButton.Disable();
        SelectedPlayerCanvas.alpha = 0;
    }

    protected override void OnSlidedRight()
    {
        if (selectedPlayer != null)
        {
            // Zero-length tweens snap straight back to the hidden state: portrait transparent at x
            // 140 and the chosen button back at x 0.
            SelectedPlayerCanvas.DOFade(0, 0);
            SelectedPlayerImage.transform.DOLocalMoveX(140, 0);
            selectedPlayer.transform.DOLocalMoveX(0, 0);
            selectedPlayer = null;
        }

    }

    public bool MainPlayerIsOpened()
    {
        return FlagHamlet.IsOpened();
    }

    public void OnPlayerSelectedButtonClick()
    {
        StageSaveData.CurrentPlayer = selectedPlayer.PlayerData.Player;
        HamletSelectPanel.SlideLeft();
    }

    public void SelectPlayer(PlayerSelectButtonController player)
    {
        if (selectedPlayer != player)
        {
            StartCoroutine(ChangePlayerImage(player));
        }
    }

    private IEnumerator ChangePlayerImage(PlayerSelectButtonController player)
    {
        var old = selectedPlayer;
        // Set before any waiting, so repeat clicks on the same button are ignored while the swap
        // runs.
        selectedPlayer = player;

        var wait = 0.2f;
        // With an earlier choice, the portrait fades out over 0.2s before the sprite changes, so
        // the swap happens while it is hidden; the first choice skips this wait.
        if (old != null)
        {
            SelectedPlayerCanvas.DOFade(0, wait);
            SelectedPlayerImage.transform.DOLocalMoveX(140, wait);
            old.transform.DOLocalMoveX(0, 0.5f);
            yield return new WaitForSeconds(wait);
        }

        SelectedPlayerImage.sprite = player.PlayerData.CharacterImage;
        SelectedPlayerImage.SetNativeSize();

        PlayerSelectedButton.Enable();
        PlayerSelectedButton.transform.Translate(0, 0, 1);

        SelectedPlayerCanvas.DOFade(1, wait);
        // Portrait slides in to x 110, and the chosen button shifts to x 30 to mark it.
        SelectedPlayerImage.transform.DOLocalMoveX(110, wait);
        selectedPlayer.transform.DOLocalMoveX(30, 0.5f);
    }

}
