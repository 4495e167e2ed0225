/*
 * Drives the character details panel, a single instance reachable through Singleton. Character
 * button clicks arrive in SelectCharacter. Depending on whether the panel is open and which mode
 * is active, it focuses a new character, records the focused character's published choice, or
 * passes the clicked character to a pending spell. The select and spell buttons enter these modes
 * through IsSelecting and CallingSpell, and closing clears both. Each Show rebuilds the status
 * text and sets the buttons according to game end, selection mode, death and role.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class DetailsPanelController : UIPanelController
{
    public static DetailsPanelController Singleton;

    public Text StatusText;
    public Image CharacterImage;
    public Button SelectButton;
    public Button SelectSpellButton;
    public Text SelectingText;
    public Button PunishButton;

    /// <summary>
    /// True while the next character click should be taken as a target rather than as a new focus.
    /// </summary>
    private bool IsSelecting = false;

    public Character FocusedCharacter
    {
        get;
        private set;
    }

    /// <summary>
    /// Spell waiting for a target; when non-null it takes precedence over plain selection in
    /// SelectCharacter.
    /// </summary>
    public Spell CallingSpell
    {
        get;
        private set;
    }

    void Awake()
    {
        Singleton = this;
    }

    // Stage.DetailsPanel : SelectButton : OnClick Event Process
    public void OnSelectButtonClick()
    {
        IsSelecting = true;
        Show();
    }

    // Stage.DetailsPanel : PunishButton : OnClick Event Process
    public void OnPunishButtonClick()
    {
        // Reachable only for a living focus in normal mode, since OnShown disables PunishButton in
        // every other case.
        StageController.Singleton.SetPunishedCharacter(FocusedCharacter);
        Close();
    }

    // 対象を選択した際の振り分け結果
    //   IsActiveObject false => FocusedCharacterを更新、IsSelecting off。
    //   IsActiveObject true 
    //     CallingSpell true => CallingSpellそのものの処理を実行
    //     CallingSpell false
    //       IsSelecting true => SelectedCharacterを登録、IsSelecting off。
    //       IsSelecting false => FocusedCharacterを更新
    public void SelectCharacter(Character character)
    {
        if (this.IsActiveObject())
        {
            if (CallingSpell != null)
            {
                // The spell is one-shot: it is cleared after its callback runs, and the return
                // skips the Show at the end of this method.
                CallingSpell.RunCallBack(character);
                CallingSpell = null;
                IsSelecting = false;
                return;
            }
            else
            {
                if (IsSelecting)
                {
                    // Stores the clicked character as the choice published by the focused
                    // character's role, while focus stays on that role's owner.
                    FocusedCharacter.Role.PublishedSelectedCharacter = character;
                    IsSelecting = false;
                }
                else
                {
                    FocusedCharacter = character;
                }
            }
        }
        else
        {
            // The panel was closed, so any leftover mode is discarded before focusing the clicked
            // character.
            CallingSpell = null;
            IsSelecting = false;
            FocusedCharacter = character;
        }
        Show();
    }

    protected override void OnShown()
    {
        CharacterImage.sprite = FocusedCharacter.FaceImage;
        StatusText.text = CreateStatusText();

        // Order matters: game end disables everything first, then selection mode, then death; only
        // a living focus in normal mode gets active buttons.
        if(StageController.Singleton.IsEnded)
        {
            SelectButton.Disable();
            SelectSpellButton.Disable();
            PunishButton.Disable();
            SelectingText.Disable();
        }
        else if (IsSelecting)
        {
            SelectButton.Disable();
            SelectSpellButton.Disable();
            PunishButton.Disable();
            SelectingText.Enable();
        }
        else if (FocusedCharacter.Status.IsDead)
        {
            SelectButton.Disable();
            SelectSpellButton.Disable();
            PunishButton.Disable();
            SelectingText.Disable();
        }
        else
        {
            var isSelectable = FocusedCharacter.HasSelectableRole();
            // Select is offered only when the character has claimed a selectable role.
            SelectButton.SetActive(isSelectable);
            PunishButton.Enable();
            SelectingText.Disable();

            // The spell button appears only for the player's own character and only when it has at
            // least one spell.
            var isForSpell = (FocusedCharacter == StageSaveData.CurrentPlayer.Self && StageSaveData.CurrentPlayer.Spells != null && StageSaveData.CurrentPlayer.Spells.Count > 0);
            SelectSpellButton.SetActive(isForSpell);
        }
    }

    public string CreateStatusText()
    {
        var text = FocusedCharacter.Name;

        // Infoの生成
        // プレイヤー
        if (FocusedCharacter == StageController.Singleton.PlayCharacter)
        {
            text += "(リーダー)";
            text += Environment.NewLine + "スペル履歴：" + Environment.NewLine;
            text += StageSaveData.CurrentPlayer.History;
        }
        else
        {
            if (FocusedCharacter.SelfStyledRoleType != null)
            {
                text += "：" + FocusedCharacter.Role.GetCoString();

                if (IsSelecting)
                {
                    text += " → " + FocusedCharacter.SelfStyledRoleType.SelectString + "： 選択中";
                }
                else if (FocusedCharacter.Role.PublishedSelectedCharacter != null)
                {
                    text += " → " + FocusedCharacter.SelfStyledRoleType.SelectString + "：" + FocusedCharacter.Role.PublishedSelectedCharacter.Name;
                }
            }

            // After the game ends the real role's history is revealed; if the real role has no
            // select label, the claimed role's label is used as the heading instead.
            if (StageController.Singleton.IsEnded)
            {
                if (!string.IsNullOrEmpty(FocusedCharacter.RoleType.SelectString))
                {
                    text += Environment.NewLine + FocusedCharacter.RoleType.SelectString + "履歴：" + Environment.NewLine;
                    var history = FocusedCharacter.Role.GetSelectedHistoryString();

                    if (!string.IsNullOrEmpty(history))
                    {
                        text += history;
                    }
                }
                else if (FocusedCharacter.SelfStyledRoleType != null && !string.IsNullOrEmpty(FocusedCharacter.SelfStyledRoleType.SelectString))
                {
                    text += Environment.NewLine + FocusedCharacter.SelfStyledRoleType.SelectString + "履歴：" + Environment.NewLine;
                    var history = FocusedCharacter.Role.GetSelectedHistoryString();

                    if (!string.IsNullOrEmpty(history))
                    {
                        text += history;
                    }
                }
            }
            else
            {
                // During play only the hamlet's published history is shown, and its heading
                // appears only when that history is non-empty.
                if (FocusedCharacter.SelfStyledRoleType != null)
                {
                    var history = StageSaveData.CurrentHamlet.GetSelectedHistoryString(FocusedCharacter.Role);

                    if (!string.IsNullOrEmpty(history))
                    {
                        text += Environment.NewLine + FocusedCharacter.SelfStyledRoleType.SelectString + "履歴：" + Environment.NewLine;
                        text += history;
                    }
                }
            }
        }

        return text;
    }

    // 対象者に対しSpell使用許可 
    // ⇒ SelectCharacterからRunCallBackを要求
    // Spell.IndividualSpellButton : OnClick +=
    public void SelectSpellTarget(Spell spell)
    {
        // Enters spell-target mode, so the next character click while the panel is open runs the
        // spell.
        CallingSpell = spell;
        IsSelecting = true;
        Show();
    }

    /// <summary>
    /// 閉じる直前にSpellの呼び出しと選択状態を解除する
    /// </summary>
    protected override void OnClosing()
    {
        CallingSpell = null;
        IsSelecting = false;
    }
}
