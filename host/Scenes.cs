// Stand-in for the Unity editor's scenes: each builder makes a scene's objects, inspector values and button wiring
// in code, as shared/SCENES.md lists them. The host registers them; the tests build scenes through them too.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Builders only create objects and assign the fields and click listeners that the controllers
/// read. They hold no game logic and share the small Obj, Text, Image, Button, Sprite and Panel
/// helpers at the end of the class.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Keys of the four selectable main players, in display order. Each key names a PlayerData
    /// asset under ScriptableObjects and, capitalised, a button or icon, so "reimu" yields the
    /// object "Reimu". The same order is used by the player-select Players array, by the clear
    /// icons of every hamlet panel and by the Skill scene's icons, whose first entry becomes its
    /// first selected icon.
    /// </summary>
    private static readonly string[] MainPlayers = { "reimu", "marisa", "sakuya", "youmu" };

    /// <summary>
    /// Maps each scene name to its builder. It must run before any SceneManager.LoadScene call, as
    /// Program does before loading "Menu", and every LoadScene caller must use these names.
    /// </summary>
    public static void Register()
    {
        SceneManager.Register("Menu", Menu);
        SceneManager.Register("Load", Load);
        SceneManager.Register("Talk", Talk);
        SceneManager.Register("Description", Description);
        SceneManager.Register("Main", MainScene);
        SceneManager.Register("Share", Share);
        SceneManager.Register("Skill", Skill);
    }

    /// <summary>
    /// Builds the title flow: a SystemController with its AudioSource, the tutorial and five main
    /// hamlets, and four panels that hold references to each other so each can move to the next and
    /// back. The hamlets are made before the panels because the panels take them as fields.
    /// </summary>
    private static void Menu()
    {
        var system = Obj("SystemController");
        system.AddComponent<AudioSource>();
        system.AddComponent<SystemController>();

        // The tutorial hamlet starts at the "prologue" event and fixes its player to the reimu
        // data. It is not under Hamlets, so the hamlet select panel gets it separately through
        // TutorialHamlet.
        var tutorial = Obj("TutorialHamlet").AddComponent<TutorialHamlet>();
        tutorial.Name = "初心者村";
        tutorial.FirstEventId = "prologue";
        tutorial.player = PlayerData("reimu");
        SetHamlet(tutorial, "霖之助");

        // The last argument of each MainHamlet call sets the unlock chain: Rumia needs the
        // tutorial, Keine and Chen need Rumia, Ran needs Chen and Alice needs Keine. All five are
        // children of Hamlets, which the hamlet select panel receives as one object.
        var hamlets = Obj("Hamlets");
        var rumia = MainHamlet<RumiaHamlet>(hamlets, "宵闇村", "ルーミア", tutorial);
        var keine = MainHamlet<KeineHamlet>(hamlets, "白沢村", "慧音", rumia);
        keine.GmSecondSprite = Sprite("慧音（ハクタク）");
        var chen = MainHamlet<ChenHamlet>(hamlets, "化猫村", "橙", rumia);
        MainHamlet<RanHamlet>(hamlets, "妖狐村", "藍", chen);
        MainHamlet<AliceHamlet>(hamlets, "人形村", "アリス", keine);

        // Templates is inactive, so the prefab templates built under it never render and cannot be
        // pressed, since Terminal stops at any object whose activeSelf is false.
        var templates = Obj("Templates");
        templates.SetActive(false);

        var menu = Obj("MenuPanel").AddComponent<MenuPanelController>();
        // These three panels start at y = 540, which is Terminal's OffScreen limit, so they stay
        // hidden from Terminal until they are moved into view.
        var playerSelect = Obj("PlayerSelectPanel", null, 540).AddComponent<PlayerSelectPanelController>();
        var hamletSelect = Obj("HamletSelectPanel", null, 540).AddComponent<HamletSelectPanelController>();
        var stageSelect = Obj("HamletStageSelectPanel", null, 540).AddComponent<HamletStageSelectPanelController>();

        // Start and Practice get no label from Button. A Text is added here instead and kept in
        // StartText and PracticeText, so the menu controller can reach the label through those
        // fields and rewrite it.
        menu.StartText = Button("Start", menu.transform, menu.OnStartButtonClick).gameObject.AddComponent<Text>();
        menu.StartText.text = "はじめから";
        menu.ContinueButton = Button("Continue", menu.transform, menu.OnContinueButtonClick, "つづきから");
        menu.PracticeButton = Button("Practice", menu.transform, menu.OnPracticeButtonClick);
        menu.PracticeText = menu.PracticeButton.gameObject.AddComponent<Text>();
        menu.PracticeText.text = "練習";
        menu.SkillButton = Button("Skill", menu.transform, menu.OnSkillButtonClick, "スキル");
        Button("Quit", menu.transform, menu.OnQuitButtonClick, "終了");
        menu.PlayerSelectPanel = playerSelect;
        menu.PracticeHamletSelectPanel = hamletSelect;

        playerSelect.FromPanel = menu;
        Text("Title", playerSelect.transform, "プレイヤーを選んでください");
        // Only the four main players go into Players. The rinnnosuke button is still created and
        // wired, but it is outside that array. Its object name comes from the Replace in
        // PlayerButton, so "rinnnosuke" becomes "Rinnosuke".
        playerSelect.Players = MainPlayers.Select(key => PlayerButton(playerSelect, key)).ToArray();
        PlayerButton(playerSelect, "rinnnosuke");
        playerSelect.SelectedPlayerImage = Image("SelectedPlayerImage", playerSelect.transform, null, 140);
        playerSelect.SelectedPlayerImage.gameObject.AddComponent<CanvasGroup>();
        playerSelect.PlayerSelectedButton = Button("Decide", playerSelect.transform, playerSelect.OnPlayerSelectedButtonClick, "決定");
        playerSelect.HamletSelectPanel = hamletSelect;
        playerSelect.FlagHamlet = rumia;
        Button("Back", playerSelect.transform, playerSelect.SlideRight, "戻る");

        hamletSelect.FromPanel = playerSelect;
        hamletSelect.Hamlets = hamlets;
        hamletSelect.TutorialHamlet = tutorial;
        // NextPanel and PracticeHamletStageSelectPanel both point to the one stage select panel,
        // so the normal path and the practice path lead to the same object.
        hamletSelect.NextPanel = stageSelect;
        hamletSelect.PracticeHamletStageSelectPanel = stageSelect;
        // HamletSelectPanel builds the title, a hidden HamletPanel template and the scroll view.
        // The Decide and Back buttons are added afterwards, so they follow the scroll view in
        // hierarchy order and in Terminal's listing.
        HamletSelectPanel(hamletSelect, templates.transform, "村を選んでください");
        hamletSelect.HamletSelectButton = Button("Decide", hamletSelect.transform, hamletSelect.OnDesideHamlet, "決定");
        Button("Back", hamletSelect.transform, hamletSelect.SlideRight, "戻る");

        // The stage select panel reuses the same HamletSelectPanel builder with its own template,
        // and its Back button returns to the hamlet select panel.
        stageSelect.FromPanel = hamletSelect;
        HamletSelectPanel(stageSelect, templates.transform, "ステージを選んでください");
        stageSelect.HamletSelectButton = Button("Decide", stageSelect.transform, stageSelect.OnDesideHamlet, "決定");
        Button("Back", stageSelect.transform, stageSelect.SlideRight, "戻る");
    }

    /// <summary>
    /// Adds a hamlet component of type T on an object named after the type, e.g. "RumiaHamlet",
    /// under parent, with exactly one precondition hamlet. SetHamlet then adds the GM sprites and
    /// keeps that array because it is already set.
    /// </summary>
    private static T MainHamlet<T>(GameObject parent, string name, string gm, Hamlet preCondition) where T : Hamlet, new()
    {
        var hamlet = Obj(typeof(T).Name, parent.transform).AddComponent<T>();
        hamlet.Name = name;
        hamlet.PreConditionHamlets = new Hamlet[] { preCondition };
        SetHamlet(hamlet, gm);
        return hamlet;
    }

    /// <summary>
    /// The GM sprite and its thumbnail both use the sprite named after the GM. A hamlet with no
    /// preconditions, such as the tutorial, gets an empty array here rather than null.
    /// </summary>
    private static void SetHamlet(Hamlet hamlet, string gm)
    {
        hamlet.GmSprite = Sprite(gm);
        hamlet.GmThumbnailSprite = Sprite(gm);
        if (hamlet.PreConditionHamlets == null) hamlet.PreConditionHamlets = new Hamlet[0];
    }

    /// <summary>
    /// No click handler is passed to Button, because the listener is the controller's OnClick,
    /// which can only be added once the controller exists. The button's name is the key with its
    /// first letter upper-cased, e.g. "marisa" becomes "Marisa", and its label is the PlayerData's
    /// Name.
    /// </summary>
    private static PlayerSelectButtonController PlayerButton(PlayerSelectPanelController panel, string key)
    {
        var data = PlayerData(key);
        var button = Button(char.ToUpper(key[0]) + key.Substring(1).Replace("nnn", "nn"), panel.transform, null, data.Name);
        var controller = button.gameObject.AddComponent<PlayerSelectButtonController>();
        controller.PlayerData = data;
        controller.PlayerSelectPanel = panel;
        button.onClick.AddListener(controller.OnClick);
        return controller;
    }

    /// <summary>
    /// Builds the template that a panel copies for each hamlet: a thumbnail, name and details
    /// texts, and one clear icon per main player, each inactive until shown. The template sits
    /// under the inactive Templates object, so it never renders itself.
    /// </summary>
    private static void HamletSelectPanel(HamletSelectPanelBaseController panel, Transform templates, string title)
    {
        Text("Title", panel.transform, title);
        var template = Obj("HamletPanel", templates).AddComponent<HamletPanelControtroller>();
        template.GmThumbnailImage = Image("GmThumbnail", template.transform);
        template.HamletName = Text("HamletName", template.transform);
        template.HamletDetails = Text("HamletDetails", template.transform);
        template.Players = MainPlayers.Select(key =>
        {
            var icon = Image("Clear", template.transform, "クリア：" + PlayerData(key).Name).gameObject.AddComponent<PlayerDataController>();
            icon.player = PlayerData(key);
            icon.gameObject.SetActive(false);
            return icon;
        }).ToArray();
        // The Button sits on the panel's root, so tapping anywhere on a hamlet panel copy calls
        // its OnSelected.
        template.gameObject.AddComponent<Button>().onClick.AddListener(template.OnSelected);
        panel.HamletPanelPrefab = template.gameObject;
        // The scroll view is at y = -540, Terminal's OffScreen limit, so it stays off screen until
        // moved. So does its Content, where hamlet panels are placed through PrefabParent.
        panel.ScrollView = Obj("ScrollView", panel.transform, 0, -540).transform;
        panel.PrefabParent = Obj("Content", panel.ScrollView).transform;
    }

    /// <summary>
    /// Builds the load screen: a tips panel and a reward panel whose before-buttons are Watch and
    /// Skip. Skip and the after-button Next both call OnMoveToNext.
    /// </summary>
    private static void Load()
    {
        var load = Obj("LoadController").AddComponent<LoadController>();
        load.TipsPanel = Image("TipsPanel", load.transform);
        load.TipsDescription = Text("TipsDescription", load.TipsPanel.transform);
        load.RewardPanel = Image("RewardPanel", load.transform);
        load.RewardText = Text("RewardText", load.RewardPanel.transform,
            "動画広告を見ると霊撃が発動し、" + Environment.NewLine + "獲得できるSkill Pointが２倍になります！" + Environment.NewLine + Environment.NewLine + "動画を表示しますか？");
        load.RewardBeforeButtons = Obj("RewardBeforeButtons", load.RewardPanel.transform);
        Button("Watch", load.RewardBeforeButtons.transform, load.ShowRewardVideo, "動画を見る");
        Button("Skip", load.RewardBeforeButtons.transform, load.OnMoveToNext, "見ない");
        // RewardAfterButtons is the Next button itself, not a container like RewardBeforeButtons.
        load.RewardAfterButtons = Button("Next", load.RewardPanel.transform, load.OnMoveToNext, "次へ");
    }

    /// <summary>
    /// Only wires TalkController's images and texts; the controller reads the dialogue itself when
    /// it starts.
    /// </summary>
    private static void Talk()
    {
        var talk = Obj("TalkController").AddComponent<TalkController>();
        talk.BackgroundImage = Image("Background", talk.transform);
        talk.CharacterImage = Image("Character", talk.transform);
        talk.CharacterImageDiff = Image("CharacterDiff", talk.transform);
        talk.SpeakerText = Text("Speaker", talk.transform);
        talk.MessageText = Text("Message", talk.transform);
    }

    private static void Description()
    {
        var description = Obj("DescriptionController").AddComponent<DescriptionController>();
        description.BackImage = Image("BackImage", description.transform);
        description.BackImageDiff = Image("BackImageDiff", description.transform);
        description.MessageText = Text("Message", description.transform);
    }

    /// <summary>
    /// Builds the game screen: GameController and StageController linked together, twenty
    /// characters, sixteen character buttons, the stage texts and buttons, the role types and the
    /// pop-up panels. Each pop-up panel is a root object made by Panel.
    /// </summary>
    private static void MainScene()
    {
        var game = Obj("GameController").AddComponent<GameController>();
        var stage = Obj("StageController").AddComponent<StageController>();
        game.StageController = stage;

        var roleTypes = Obj("RoleTypes");
        var characters = Obj("Characters").AddComponent<Characters>();
        // Each character's object name, Name, face sprite and name sprite all use the same string,
        // so one name such as 霊夢 selects both images.
        characters.All = new[] { "霊夢", "魔理沙", "咲夜", "妖夢", "霖之助", "慧音", "藍", "橙", "アリス", "ルーミア",
            "チルノ", "美鈴", "パチュリー", "レミリア", "幽々子", "紫", "妹紅", "文", "早苗", "鈴仙" }.Select(name =>
        {
            var c = Obj(name, characters.transform).AddComponent<Character>();
            c.Name = name;
            c.FaceImage = Sprite(name);
            c.NameImage = Sprite(name);
            return c;
        }).ToArray();
        game.Characters = characters;

        stage.StageText = Text("StageText", stage.transform);
        stage.FormationText = Text("FormationText", stage.transform);
        stage.PlayerStatusText = Text("PlayerStatusText", stage.transform);
        stage.MessageText = Text("MessageText", Obj("MessageView", stage.transform).AddComponent<ScrollRect>().transform);

        // Sixteen slots named Char1 to Char16, because Range(1, 16) counts 1 through 16. Each
        // slot's overlays are created inactive, and the Button on the slot root calls its
        // controller's OnClick.
        game.CharacterButtons = Enumerable.Range(1, 16).Select(i =>
        {
            var b = Obj("Char" + i, stage.transform).AddComponent<CharacterButtonController>();
            b.gameObject.AddComponent<Button>().onClick.AddListener(b.OnClick);
            b.CharImage = Image("CharImage", b.transform);
            b.NameImage = Image("NameImage", b.transform);
            b.DeadImage = Image("DeadImage", b.transform, "退場", 0, 0, false);
            b.PunishedImage = Image("PunishedImage", b.transform, "処刑", 0, 0, false);
            b.MarkedImage = Image("MarkedImage", b.transform, "処刑対象", 0, 0, false);
            b.ComingOutImage = Image("ComingOutImage", b.transform, null, 0, 0, false);
            b.ResultImage = Image("ResultImage", b.transform, null, 0, 0, false);
            return b;
        }).ToArray();

        game.GmSpellText = Text("GmSpell", stage.transform);
        Button("Retire", stage.transform, game.OnRitireButtonClick, "リタイア");
        stage.DoneButton = Button("Done", stage.transform, game.OnDoneButtonClick, "話し合い終了");
        // ComingOut and History get their listeners further down, once the coming-out panel and
        // the result view exist.
        stage.ComingOutButton = Button("ComingOut", stage.transform, null, "CO");
        stage.HistoryButton = Button("History", stage.transform, null, "履歴");
        stage.ContinueButton = Button("Continue", stage.transform, game.OnRetryButtonClick, "コンティニュー");
        stage.NextStageButton = Button("NextStage", stage.transform, game.OnNextStageButtonClick, "次へ");
        stage.GameOverButton = Button("GameOver", stage.transform, game.OnGameOverButtonClick, "ゲームオーバー");
        stage.ResultScrollView = Obj("ResultScrollView", stage.transform);
        stage.ResultText = Text("ResultText", stage.ResultScrollView.transform);
        stage.HistoryButton.onClick.AddListener(() => stage.ResultScrollView.SetActive(true));

        var comingOut = Panel<UIPanelController>("ComingOutPanel");
        game.ComingOutPanel = comingOut;
        stage.ComingOutButton.onClick.AddListener(comingOut.Show);
        // The five CO buttons are kept in locals so that the matching role types below can hold
        // them as ComingOutButton.
        var seerCO = Button("SeerCO", comingOut.transform, game.OnSeerCOButtonClick, "占い師CO");
        var shamanCO = Button("ShamanCO", comingOut.transform, game.OnShamanCOButtonClick, "霊媒師CO");
        var knightCO = Button("KnightCO", comingOut.transform, game.OnKnightCOButtonClick, "騎士CO");
        var freemasonCO = Button("FreemasonCO", comingOut.transform, game.OnFreemasonCOButtonClick, "共鳴者CO");
        var catCO = Button("CatCO", comingOut.transform, game.OnCatCOButtonClick, "猫又CO");
        Button("CloseComingOut", comingOut.transform, comingOut.Close, "閉じる");

        // Arguments follow RoleType's parameter order: name, sort index, citizen count, ally,
        // werewolf as seer, werewolf as shaman, out of bitten, select string, selectable, score,
        // CO button. For example, 人狼 is the only row with the werewolf-as-seer and out-of-bitten
        // flags. 人狼 and 人形 are the two marked werewolf to the shaman, and 占い師 and 騎士 are the only
        // selectable roles.
        RoleType("村人", 0, true, true, false, false, false, null, false, 10, null, roleTypes);
        RoleType("占い師", 1, true, true, false, false, false, "占い", true, 30, seerCO, roleTypes);
        RoleType("霊媒師", 2, true, true, false, false, false, "霊媒", false, 30, shamanCO, roleTypes);
        RoleType("騎士", 3, true, true, false, false, false, "護衛", true, 30, knightCO, roleTypes);
        RoleType("共鳴者", 4, true, true, false, false, false, null, false, 20, freemasonCO, roleTypes);
        RoleType("猫又", 5, true, true, false, false, false, null, false, 20, catCO, roleTypes);
        RoleType("人形", 6, true, true, false, true, false, null, false, 10, null, roleTypes);
        RoleType("化猫", 7, true, true, false, false, false, null, false, 10, null, roleTypes);
        RoleType("狂人", 8, true, false, false, false, false, null, false, 0, null, roleTypes);
        RoleType("人狼", 9, false, false, true, true, true, null, false, 0, null, roleTypes);
        RoleType("狐", 10, true, false, false, false, false, null, false, 0, null, roleTypes);
        RoleType("仙狐", 11, false, false, false, false, false, null, false, 0, null, roleTypes);
        RoleType("天狐", 12, false, false, false, false, false, null, false, 0, null, roleTypes);
        RoleType("空狐", 13, false, false, false, false, false, null, false, 0, null, roleTypes);

        var spellSelect = Panel<SpellSelectPanelController>("SpellSelectPanel");
        stage.SpellSelectPanel = spellSelect;
        spellSelect.PlayerImage = Image("PlayerImage", spellSelect.transform);
        spellSelect.SpellPrefabParent = Obj("Spells", spellSelect.transform).transform;
        // A second inactive Templates object holds the spell panel template, which is hidden from
        // rendering like the templates in Menu.
        var templates = Obj("Templates");
        templates.SetActive(false);
        var spellTemplate = Obj("SpellPanel", templates.transform).AddComponent<SpellButtonController>();
        spellTemplate.gameObject.AddComponent<Image>();
        spellTemplate.gameObject.AddComponent<Button>();
        spellTemplate.SpellName = Text("SpellName", spellTemplate.transform);
        spellTemplate.SpellCost = Text("SpellCost", spellTemplate.transform);
        spellTemplate.SpellDescription = Text("SpellDescription", spellTemplate.transform);
        spellSelect.SpellPanelPrefab = spellTemplate.gameObject;
        spellSelect.OkButton = Button("OK", spellSelect.transform, spellSelect.CallSelectedSpell, "唱える");
        Button("CloseSpells", spellSelect.transform, spellSelect.Close, "閉じる");

        var details = Panel<DetailsPanelController>("DetailsPanel");
        details.CharacterImage = Image("CharacterImage", details.transform);
        details.StatusText = Text("StatusText", details.transform);
        details.SelectButton = Button("Select", details.transform, details.OnSelectButtonClick, "対象を選ぶ");
        details.SelectSpellButton = Button("SelectSpell", details.transform, spellSelect.ShowSpellPanel, "スペル");
        details.SelectingText = Text("SelectingText", details.transform, "対象のキャラクターを選んでください");
        details.PunishButton = Button("Punish", details.transform, details.OnPunishButtonClick, "処刑する");
        Button("CloseDetails", details.transform, details.Close, "閉じる");

        var gmSpell = Panel<GmSpellPanel>("GmSpellPanel");
        // The GM spell text gets a Button, so tapping it opens the GM spell panel.
        game.GmSpellText.gameObject.AddComponent<Button>().onClick.AddListener(gmSpell.Show);
        gmSpell.GmImage = Image("GmImage", gmSpell.transform);
        gmSpell.AliasText = Text("AliasText", gmSpell.transform);
        gmSpell.FullNameText = Text("FullNameText", gmSpell.transform);
        gmSpell.EngNameText = Text("EngNameText", gmSpell.transform);
        gmSpell.RaceText = Text("RaceText", gmSpell.transform);
        gmSpell.SkillText = Text("SkillText", gmSpell.transform);
        gmSpell.CharacterDescriptionText = Text("CharacterDescriptionText", gmSpell.transform);
        gmSpell.SpellNameText = Text("SpellNameText", gmSpell.transform);
        gmSpell.SpellDescription = Text("SpellDescription", gmSpell.transform);
        Button("CloseGmSpell", gmSpell.transform, gmSpell.Close, "閉じる");

        var result = Panel<ResultPanelController>("ResultPanel");
        game.ResultPanel = result;
        result.ResultText = Text("ResultText", result.transform);
        Button("Next", result.transform, result.OnNextStageButtonClick, "次へ");

        // Cancel only closes the dialog, while OK runs OnOkButtonClick, which closes it and then
        // calls the stored handler.
        var dialog = Panel<DialogController>("Dialog");
        dialog.MessageText = Text("Message", dialog.transform);
        Button("OK", dialog.transform, dialog.OnOkButtonClick, "OK");
        Button("Cancel", dialog.transform, dialog.Close, "キャンセル");

        stage.BlackOutPanel = Panel<UIPanelController>("BlackOutPanel");
        Image("BlackOut", stage.BlackOutPanel.transform, "暗転");
        // The GAME OVER image starts at y = 540, off screen for Terminal, until it is moved into
        // view.
        stage.GameOverImage = Image("GameOverImage", stage.transform, "GAME OVER", 0, 540).transform;
    }

    /// <summary>
    /// Creates one RoleType under parent, named after the role, and stores a null selectString as
    /// an empty string. The CO icon sprite is the name plus "CO", e.g. "占い師CO", and the name image
    /// uses the name alone.
    /// </summary>
    private static void RoleType(string name, int sortIndex, bool isCitizenCount, bool isAlly, bool isWerewolfAsSeer, bool isWerewolfAsShaman,
        bool isOutOfBitten, string selectString, bool isSelectable, int score, Button comingOutButton, GameObject parent)
    {
        var type = Obj(name, parent.transform).AddComponent<RoleType>();
        type.Name = name;
        type.SortIndex = sortIndex;
        type.IsCitizenCount = isCitizenCount;
        type.IsAlly = isAlly;
        type.IsWerewolfAsSeer = isWerewolfAsSeer;
        type.IsWerewolfAsShaman = isWerewolfAsShaman;
        type.IsOutOfBitten = isOutOfBitten;
        type.SelectString = selectString ?? string.Empty;
        type.IsSelectable = isSelectable;
        type.Score = score;
        type.ComingOutButton = comingOutButton;
        type.COIcon = Sprite(name + "CO");
        type.NameImage = Sprite(name);
    }

    private static void Share()
    {
        var share = Obj("ShareController").AddComponent<ShareController>();
        share.ScoreText = Text("ScoreText", share.transform);
        share.InfoText = Text("InfoText", share.transform);
        Button("Back", share.transform, share.OnBackButtonClick, "戻る");
        Button("Share", share.transform, share.OnShareButtonClick, "シェア");
        Button("Others", share.transform, share.OnOthersButtonClick, "他のゲーム");
        Button("Review", share.transform, share.OnReviewButtonClick, "レビュー");
    }

    /// <summary>
    /// Builds the skill screen: one clickable icon per main player, the parent for the skill list,
    /// an inactive skill panel template, and the Get and Back buttons.
    /// </summary>
    private static void Skill()
    {
        var skill = Obj("SkillController").AddComponent<SkillController>();
        skill.PlayerImage = Image("PlayerImage", skill.transform);
        skill.PlayerNameImage = Image("PlayerNameImage", skill.transform);
        skill.PlayerAliasText = Text("PlayerAliasText", skill.transform);
        skill.PlayerDescription = Text("PlayerDescription", skill.transform);
        var icons = MainPlayers.Select(key =>
        {
            // Icon names are the capitalised keys, e.g. "Sakuya", with no "nnn" replacement
            // because the main keys contain none. Each icon's sprite is the player's Name.
            var icon = Image(char.ToUpper(key[0]) + key.Substring(1), skill.transform, PlayerData(key).Name).gameObject.AddComponent<SkillPlayerIconController>();
            icon.PlayerData = PlayerData(key);
            // The lambda captures this icon, so each Button passes its own icon to ChangePlayer.
            icon.gameObject.AddComponent<Button>().onClick.AddListener(() => skill.ChangePlayer(icon));
            return icon;
        }).ToArray();
        // icons[0] is reimu, the first MainPlayers key.
        skill.FirstSelectedIcon = icons[0];
        skill.SkillPointText = Text("SkillPointText", skill.transform);
        skill.SkillPanelPrefabParent = Obj("Skills", skill.transform).transform;

        var templates = Obj("Templates");
        templates.SetActive(false);
        var template = Obj("SkillPanel", templates.transform).AddComponent<SkillPanelController>();
        template.gameObject.AddComponent<Image>();
        template.gameObject.AddComponent<Button>().onClick.AddListener(template.OnSelected);
        template.SkillText = Text("SkillText", template.transform);
        template.CostText = Text("CostText", template.transform);
        template.GottenMark = Image("GottenMark", template.transform, "取得済");
        skill.SkillPanelPrefab = template.gameObject;

        skill.SkillName = Text("SkillName", skill.transform);
        skill.SkillDescription = Text("SkillDescription", skill.transform);
        skill.SkillCost = Text("SkillCost", skill.transform);
        skill.GetButton = Button("Get", skill.transform, skill.GetSelectedSkill, "取得");
        Button("Back", skill.transform, skill.BackToMenu, "戻る");
    }

    /// <summary>
    /// Loads the player asset at "ScriptableObjects/" plus the key, e.g. "ScriptableObjects/youmu".
    /// Callers load it again for each use.
    /// </summary>
    private static PlayerData PlayerData(string key)
    {
        return Resources.Load<PlayerData>("ScriptableObjects/" + key);
    }

    /// <summary>
    /// Makes a root panel object with T attached and sets both object lists to empty arrays, so no
    /// builder here has to fill them.
    /// </summary>
    private static T Panel<T>(string name) where T : UIPanelController, new()
    {
        var panel = Obj(name).AddComponent<T>();
        panel.DisableObjects = new GameObject[0];
        panel.HideObjects = new GameObject[0];
        return panel;
    }

    /// <summary>
    /// Every object in the scenes comes from here. The position is set after parenting, so x and y
    /// are relative to the parent, and Terminal adds them up the hierarchy when it decides what is
    /// off screen.
    /// </summary>
    private static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent);
        go.transform.localPosition = new Vector3(x, y, 0);
        return go;
    }

    /// <summary>
    /// Terminal skips an empty text when rendering, so a Text left at this default shows nothing
    /// until a controller fills it.
    /// </summary>
    private static Text Text(string name, Transform parent, string text = "")
    {
        var t = Obj(name, parent).AddComponent<Text>();
        t.text = text;
        return t;
    }

    /// <summary>
    /// With no sprite name the image gets a null sprite, which Terminal does not render; active =
    /// false creates the object hidden.
    /// </summary>
    private static Image Image(string name, Transform parent, string sprite = null, float x = 0, float y = 0, bool active = true)
    {
        var image = Obj(name, parent, x, y).AddComponent<Image>();
        image.sprite = sprite == null ? null : Sprite(sprite);
        image.gameObject.SetActive(active);
        return image;
    }

    /// <summary>
    /// A label becomes a Text on the button's own object, which Terminal prints after the button's
    /// name. A null onClick leaves the button with no listener, so the caller can add one later.
    /// </summary>
    private static Button Button(string name, Transform parent, UnityAction onClick, string label = null)
    {
        var button = Obj(name, parent).AddComponent<Button>();
        if (onClick != null) button.onClick.AddListener(onClick);
        if (label != null) button.gameObject.AddComponent<Text>().text = label;
        return button;
    }

    /// <summary>
    /// A bare Sprite that carries only its name; Terminal prints that name in brackets, e.g. [霊夢].
    /// </summary>
    private static Sprite Sprite(string name)
    {
        return new Sprite { name = name };
    }
}
