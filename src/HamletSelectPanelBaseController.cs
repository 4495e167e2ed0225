/*
 * Keeps a list of hamlet entries, built from a prefab, that the player scrolls into view, picks
 * from and confirms. A subclass fills HamletPanels when the panel slides in and then starts
 * ShowHamletPanels. Sliding back right destroys every entry and scrolls the view down again, so
 * the list is rebuilt on each visit. SelectedHamletPanel holds the current pick and turns on the
 * confirm button.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class HamletSelectPanelBaseController : PanelController
{

    public GameObject Hamlets;

    public GameObject HamletPanelPrefab;
    public Transform PrefabParent;
    public Transform ScrollView;
    public Button HamletSelectButton;

    /// <summary>
    /// Filled by subclasses and emptied only in OnSlidedRight.
    /// </summary>
    protected readonly List<HamletPanelControtroller> HamletPanels = new List<HamletPanelControtroller>();

    protected IEnumerator ShowHamletPanels()
    {
        // A fresh list starts with nothing chosen, so the confirm button stays off until
        // SelectHamlet is called.
        HamletSelectButton.Disable();
        SelectedHamletPanel = null;

        yield return new WaitForSeconds(0.5f);
        // Moves up by 540 relative to the current position, paired with the relative -540 in
        // OnSlidedRight.
        ScrollView.transform.DOLocalMoveY(540, 0.5f).SetRelative();

    }

    protected override void OnSlidedRight()
    {
        foreach (var hp in HamletPanels)
        {
            hp.Disable();
            Destroy(hp.gameObject);
        }
        HamletPanels.Clear();

        ScrollView.transform.DOLocalMoveY(-540, 0.5f).SetRelative();
    }

    protected HamletPanelControtroller SelectedHamletPanel;
    internal bool IsPractice;

    public void SelectHamlet(HamletPanelControtroller panel)
    {
        if (SelectedHamletPanel != panel)
        {
            ChangeSelectedHamlet(panel);
        }
    }

    private void ChangeSelectedHamlet(HamletPanelControtroller hamlet)
    {
        // The previous pick shrinks back to scale 1 over 0.5s, and the new one grows to 1.1 over
        // 0.2s.
        if (SelectedHamletPanel != null)
            SelectedHamletPanel.transform.DOScale(1, 0.5f);
        SelectedHamletPanel = hamlet;

        HamletSelectButton.Enable();
        SelectedHamletPanel.transform.DOScale(1.1f, 0.2f);
    }
}
