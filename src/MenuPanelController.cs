/*
 * Runs the main menu. Start sets buttons and labels from the save state, and the start and
 * practice buttons set the mode flag on the hamlet panel before sliding to player selection.
 * Continue restores a saved StageSaveData and loads the Load scene; the remaining buttons open the
 * skill scene or quit.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class MenuPanelController : PanelController
{
    public PlayerSelectPanelController PlayerSelectPanel;
    public HamletSelectPanelController PracticeHamletSelectPanel;
    public Button ContinueButton;
    public Button PracticeButton;
    public Button SkillButton;

    public Text StartText;
    public Text PracticeText;

    public override void Start()
    {
        // With no save, continue is disabled; otherwise the start and practice labels gain a line
        // warning that the autosaved interrupted data will be deleted.
        if (!SaveManager.HasSaveData<StageSaveData>())
        {
            ContinueButton.Disable();
        }
        else
        {
            string warning = Environment.NewLine + "オートセーブされた中断データは削除されます";
            StartText.text += warning;
            PracticeText.text += warning;
        }

        // Practice and skills stay locked until the main player is opened, as checked through
        // FlagHamlet.
        if (!PlayerSelectPanel.MainPlayerIsOpened())
        {
            PracticeButton.Disable();
            SkillButton.Disable();
        }
    }

    public void OnStartButtonClick()
    {
        // The flag must be set now, because HamletSelectPanelController reads it later when it
        // slides in.
        PracticeHamletSelectPanel.IsPractice = false;
        PlayerSelectPanel.SlideLeft();
    }

    public void OnContinueButtonClick()
    {
        var data = SaveManager.Load<StageSaveData>();  
        StageSaveData.Instance = data;
        // The saved HamletKey must name a GameObject in the scene, and PlayerKey a PlayerData
        // asset under Resources/ScriptableObjects.
        var hamlet = GameObject.Find(data.HamletKey).GetComponent<Hamlet>();
        StageSaveData.CurrentHamlet = hamlet;

        var player = Resources.Load<PlayerData>("ScriptableObjects/" + data.PlayerKey);
        StageSaveData.CurrentPlayer = player.Player;

        FadeManager.Instance.LoadScene("Load", 0.5f);
    }

    public void OnPracticeButtonClick()
    {
        PracticeHamletSelectPanel.IsPractice = true;
        PlayerSelectPanel.SlideLeft();
    }

    public void OnSkillButtonClick()
    {
        FadeManager.Instance.LoadScene("Skill", 0.5f);
    }

    public void OnQuitButtonClick()
    {
        Application.Quit();
    }
}
