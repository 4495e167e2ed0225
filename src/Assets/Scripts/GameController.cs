/*
 * Sets up a stage at startup and handles the stage's buttons. Start resets the player, loads the
 * stage, shows or removes the GM spell label and registers every role type. It then deals roles:
 * the first character gets the citizen role and a citizen claim, the rest draw at random from what
 * remains, and unused buttons are disabled. The filled list then goes to StageController.Init. The
 * coming-out handlers let each apparently living character decide whether to claim a role. They
 * log true and false claims and flag the role when no false claimers can be proved.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

public class GameController : MonoBehaviour
{
    public StageController StageController;
    public CharacterButtonController[] CharacterButtons;
    public UIPanelController ComingOutPanel;
    public Text GmSpellText;
    public ResultPanelController ResultPanel;
    public Characters Characters;

    private void Start()
    {
        // スキルによるSP・残機を引き継ぐ
        StageSaveData.CurrentPlayer.Reset();

        var stage = LoadController.GetStage();
        StageController.CurrentStage = stage;

        // Without a GM spell the label object is destroyed, and isSpell is also passed on to
        // character selection.
        var isSpell = stage.GmSpell != null;
        if (isSpell)
        {
            GmSpellText.text = stage.GmSpell.Name;

            if (stage.GmSpell.Initialize != null)
            {
                stage.GmSpell.Initialize();
            }
        }
        else
        {
            Destroy(GmSpellText.gameObject);
        }

        var characters = Characters.GetCharacterList(stage.CharacterNum, StageSaveData.CurrentPlayer, isSpell);

        // Copies the stage's roles so dealing can remove entries without changing the stage's own
        // list.
        var roles = new List<Role>(stage.Roles);

        foreach (var r in roles)
        {
            r.GetRoleType().Register();
        }

        // The pool must contain a citizen role for this match by type.
        MatchCharacterWithRole(CharacterButtons[0], characters[0], roles, RoleType.Citizen);

        // 非COの村人は生成しない
        characters[0].SetSelfStyledRole(RoleType.Citizen);

        for (int i = 1; i < CharacterButtons.Length; i++)
        {
            var characterButton = CharacterButtons[i];
            // Buttons beyond the character count are disabled, and characters beyond the button
            // count get no role.
            if (i < characters.Count)
            {
                MatchCharacterWithRole(characterButton, characters[i], roles);
            }
            else
            {
                characterButton.Disable();
            }
        }

        this.StageController.Init(characters);
    }

    /**
     * キャラクターと役職をマッチング
     */
    private void MatchCharacterWithRole(CharacterButtonController characterButton, Character character, List<Role> roles, RoleType type = null)
    {
        Role role;

        if (type == null)
        {
            // The integer Range excludes its upper bound, so 5 remaining roles give an index from
            // 0 to 4.
            var randomIndex = UnityEngine.Random.Range(0, roles.Count);
            role = roles[randomIndex];
        }
        else
        {
            role = roles.Find(r => r.GetRoleType() == type);
        }

        // Removing the drawn role deals each pool entry once, so the pool needs at least as many
        // roles as characters matched.
        roles.Remove(role);

        // 役職をCharacterに登録する
        character.Role = role;
        // Links both ways so the role can reach its character through Self.
        role.Self = character;

        Debug.Log(character.Name + " is " + role.Name);

        characterButton.Enable();
        characterButton.SetCharacter(character);
    }

    // Stage.Page.Title : BackToTitle : OnClick Event Process
    public void OnRitireButtonClick()
    {
        DialogController.Singleton.Show("リタイアして" + Environment.NewLine + "タイトルへ戻りますか？", Quit);
    }
    public void Quit(object sender, EventArgs arg)
    {
        LoadController.BackToTitle();
    }

    // Stage.Page.Title : Choose Done : OnClick Event Process
    public void OnDoneButtonClick()
    {
        var message = "処刑を行い、夜を迎えますか？" + Environment.NewLine + "処刑対象：" + StageController.PunishedCharacter.Name;
        DialogController.Singleton.Show(message, StageController.Twilight);
    }

    // Stage.Panel : COButton : OnClick Event Process
    public void OnSeerCOButtonClick()
    {
        StageController.AddHistory("占い師のカミングアウトを行いました。");
        OnCOButtonClick(character => character.Role.SelfStyledAsSeer(), RoleType.Seer);
    }

    // Stage.Panel : COButton : OnClick Event Process
    public void OnShamanCOButtonClick()
    {
        StageController.AddHistory("霊媒師のカミングアウトを行いました。");
        OnCOButtonClick(character => character.Role.SelfStyledAsShaman(), RoleType.Shaman);
    }

    // Stage.Panel : COButton : OnClick Event Process
    public void OnKnightCOButtonClick()
    {
        StageController.AddHistory("騎士のカミングアウトを行いました。");
        OnCOButtonClick(character => character.Role.SelfStyledAsKnight(), RoleType.Knight);
    }

    // Stage.Panel : COButton : OnClick Event Process
    public void OnFreemasonCOButtonClick()
    {
        StageController.AddHistory("共鳴者のカミングアウトを行いました。");
        OnCOButtonClick(character => character.Role.SelfStyledAsFreemason(), RoleType.Freemason);
    }

    // Stage.Panel : COButton : OnClick Event Process
    public void OnCatCOButtonClick()
    {
        StageController.AddHistory("猫又のカミングアウトを行いました。");
        OnCOButtonClick(character => character.Role.SelfStyledAsCat(), RoleType.Cat);
    }

    private void OnCOButtonClick(Func<Character, bool> selfStyledFunc, RoleType type)
    {
        // Only characters still counted as alive take part; each one's role decides through
        // selfStyledFunc whether it claims this type.
        foreach (var character in StageController.AlivesInAppearance)
        {
            if (selfStyledFunc(character))
            {
                // A matching real role is logged as a true claim; otherwise the character is
                // logged as falsely claiming the type.
                if (character.RoleType == type)
                {
                    StageController.AddHistory(character.NameWithRole + "がCOしました。");
                }
                else
                {
                    StageController.AddHistory(character.NameWithRole + "が" + type.Name + "を騙りました。");
                }
                character.SetSelfStyledRole(type);
            }
        }

        // The role's coming-out button is disabled once it has been used.
        type.ComingOutButton.Disable();
        ComingOutPanel.Close();

        if (IsNoLier(type))
        {
            Debug.Log(type.Name + "の偽COはなし");
            type.HasNoLier = true;
        }
    }

    /**
     * 偽COはないと判定出来る条件
     *   ・未発見死体が存在しない
     *   ・COする予定のキャラクターが全員COしている
     */
    private bool IsNoLier(RoleType type)
    {
        // 発見されていない死体が存在する場合は偽COが想定される
        if (!StageController.IsNoUnknownDead())
        {
            return false;
        }

        // 行動回数に制限のあるスペル付きなら偽COが想定される
        var spell = StageController.CurrentStage.GmSpell;
        // A GM spell that may leave someone silent also rules out proving there is no false claim.
        if (spell != null && spell.MayBeSilent)
        {
            return false;
        }

        // 想定偽COの人数より実際のCO人数が多い場合は偽COが想定される
        var isComingOuted = type.IsComingOuted();

        // The result needs a claim and a zero difference: a claim with CountDiff 0 gives true,
        // CountDiff 1 gives false, and no claim gives false.
        var diff = 0;
        if (isComingOuted)
        {
            diff = StageController.CountDiff(type);
        }

        return isComingOuted && diff == 0;
    }

    public void OnNextStageButtonClick()
    {
        ResultPanel.Show();
    }

    public void OnGameOverButtonClick()
    {
        // GameOver is a coroutine, so it runs only when started through StartCoroutine.
        StartCoroutine(StageController.Singleton.GameOver());
    }

    public void OnRetryButtonClick()
    {
        LoadController.LoadSameMainAgain();
    }
}
