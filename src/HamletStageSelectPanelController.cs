/*
 * Lists the event flows of StageSaveData.CurrentHamlet that can be played in the current mode, one
 * entry per flow, each carrying the flow's Id as EventId. Confirming stores that id, initialises
 * the current player and starts the event flow through LoadController.
 */
using System;
using UnityEngine;

public class HamletStageSelectPanelController : HamletSelectPanelBaseController
{
    public override void Start()
    {
        base.Start();
    }

    protected override void OnSlidedLeft()
    {
        var current = StageSaveData.CurrentHamlet;
        foreach (var eventFlow in current.GetEventFlows())
        {
            var stage = current.GetStage(eventFlow.StageEventId);
            // Flows whose StageEventId matches no stage are left out.
            if (stage == null)
            {
                continue;
            }

            // Practice lists only flows marked ShownAsPractice whose stage already has a saved
            // score above 0; other flows fail the story branch too, because it requires
            // non-practice mode.
            if (StageSaveData.Instance.IsPractice && eventFlow.ShownAsPractice)
            {
                if (SaveManager.LoadScore(stage.Key) > 0)
                {
                    var name = current.Name + " ステージ" + stage.Number;
                    var formation = current.GetFormationString(stage);
                    AddHamletPanel(current, name, formation, eventFlow.Id);
                }
            }
            else if (!StageSaveData.Instance.IsPractice
                     && !string.IsNullOrEmpty(eventFlow.StoryModeDesc)
                        && stage.IsOpened(StageSaveData.CurrentPlayer.Data))
            {
                // StoryModeDesc split on spaces: one token gives the default "<Name> ステージ<Number>"
                // title with the whole text as description; two tokens, as in "A B", give the
                // title "<Name> A" and description "B".
                var arr = eventFlow.StoryModeDesc.Split(' ');
                if (arr.Length == 1)
                {
                    var name = current.Name + " ステージ" + stage.Number;
                    AddHamletPanel(current, name, eventFlow.StoryModeDesc, eventFlow.Id);

                }
                else if (arr.Length == 2)
                {
                    var name = current.Name + " " + arr[0];
                    AddHamletPanel(current, name, arr[1], eventFlow.Id);
                } else
                {
                    // Three or more tokens throw, which stops the loop before the list scrolls in.
                    throw new ArgumentException("イベント説明が不適切");
                }
            }
        }

        StartCoroutine(ShowHamletPanels());
    }

    private void AddHamletPanel(Hamlet hamlet, string title, string desc, string eventId)
    {
        var obj = Instantiate(HamletPanelPrefab, PrefabParent);
        var panel = obj.GetComponent<HamletPanelControtroller>();
        panel.SetHamlet(hamlet, title, desc);
        panel.EventId = eventId;
        panel.ParentPanel = this;
        HamletPanels.Add(panel);
    }

    public void OnDesideHamlet()
    {
        // An empty EventId leaves whatever StageSaveData already held.
        if (!string.IsNullOrEmpty(SelectedHamletPanel.EventId))
        {
            StageSaveData.Instance.EventId = SelectedHamletPanel.EventId;
        }
        StageSaveData.CurrentPlayer.Init();
        if (StageSaveData.Instance.IsPractice)
        {
            // The reward ad flag is set only in practice runs.
            StageSaveData.Instance.RewardAdFlag = true;
        }
        LoadController.StartEventFlow();
    }

}
