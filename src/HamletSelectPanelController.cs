/*
 * Builds the hamlet list when this panel slides in, picking entries by practice mode and by
 * whether the current player is Rinnnosuke, then hands the chosen hamlet to StageSaveData and
 * moves on to NextPanel.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class HamletSelectPanelController : HamletSelectPanelBaseController
{
    public HamletStageSelectPanelController PracticeHamletStageSelectPanel;
    public Hamlet TutorialHamlet;
    public PanelController NextPanel;

    protected override void OnSlidedLeft()
    {
        var lt = new List<Hamlet>();
        // The tutorial is listed when IsPractice differs from "player is Rinnnosuke": in practice
        // for everyone else, in story mode only for Rinnnosuke.
        if ((IsPractice && !(StageSaveData.CurrentPlayer is Rinnnosuke))
            || (!IsPractice && StageSaveData.CurrentPlayer is Rinnnosuke))
        {
            lt.Add(TutorialHamlet);
        }

        // Opened hamlets are listed in every case except story mode with Rinnnosuke, who then sees
        // only the tutorial.
        if (IsPractice || !(StageSaveData.CurrentPlayer is Rinnnosuke))
        {
            var hamlets = from h in Hamlets.GetComponentsInChildren<Hamlet>()
                          where h.IsOpened()
                          select h;

            lt.AddRange(hamlets);
        }

        for (var i = 0; i < lt.Count; i++)
        {
            var obj = Instantiate(HamletPanelPrefab, PrefabParent);
            var panel = obj.GetComponent<HamletPanelControtroller>();
            panel.SetHamlet(lt[i]);
            panel.ParentPanel = this;

            // Every entry except the tutorial gets the clear icon.
            if (lt[i] != TutorialHamlet)
            {
                panel.ShowClearIcon();
            }
            HamletPanels.Add(panel);
        }

        StartCoroutine(ShowHamletPanels());
    }

    public void OnDesideHamlet()
    {
        // Needs a selection, and the base class enables the confirm button only after one is made.
        StageSaveData.Init(SelectedHamletPanel.Hamlet, IsPractice);
        NextPanel.SlideLeft();
    }

}
