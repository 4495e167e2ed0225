/*
 * Runs the skill scene. Choosing a player icon rebuilds that player's details and skill panels,
 * and choosing a skill panel shows its name, cost and description and decides whether the get
 * button appears. Everything reads the selected icon's PlayerData.Player, whose SkillPoint and
 * Skills drive the view, plus a count of cleared hamlets that gates skills by
 * StageCountForRelease. Start sets Singleton so that skill panels can report clicks. Getting a
 * skill spends points, saves, logs and rebuilds the view.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class SkillController : MonoBehaviour
{
    public static SkillController Singleton;
    /// <summary>
    /// 今選んでいるプレイヤーの絵
    /// </summary>
    public Image PlayerImage;
    /// <summary>
    /// いまえらんでいるプレイヤーの名前
    /// </summary>
    public Image PlayerNameImage;
    /// <summary>
    /// 死亡フラグ建築士とか
    /// </summary>
    public Text PlayerAliasText;
    /// <summary>
    /// プレイヤーの説明
    /// </summary>
    public Text PlayerDescription;
    /// <summary>
    /// 今持ってるスキルポイント
    /// </summary>
    public Text SkillPointText;

    /// <summary>
    /// スキル名
    /// </summary>
    public Text SkillName;
    /// <summary>
    /// スキルの説明
    /// </summary>
    public Text SkillDescription;
    /// <summary>
    /// コスト(Skill PointとPower)
    /// </summary>
    public Text SkillCost;

    /// <summary>
    /// スキル一覧のパネルのプレハブ
    /// </summary>
    public GameObject SkillPanelPrefab;
    /// <summary>
    /// スキルのパネルを置いておくところ
    /// </summary>
    public Transform SkillPanelPrefabParent;
    /// <summary>
    /// ゲーム始まったときに、あらかじめ選択されてるプレイヤー
    /// </summary>
    public SkillPlayerIconController FirstSelectedIcon;
    /// <summary>
    /// 取得ボタン
    /// </summary>
    public Button GetButton;

    /// <summary>
    /// 今選ばれてるアイコン
    /// </summary>
    private SkillPlayerIconController selectedPlayerIcon;

    /// <summary>
    /// Number of non-tutorial hamlets where the selected player has a high score above 0; ResetUI
    /// refreshes it, and ResetUI and ChangeSkill read it.
    /// </summary>
    private int selectedPlayerClearedStageCount;

    /// <summary>
    /// 今選んでるスキルボタン
    /// </summary>
    private SkillPanelController selectedSkill;

    public void Start()
    {
        // Must be set before any skill panel is clicked, since panels call back through it.
        Singleton = this;
        ChangePlayer(FirstSelectedIcon);
    }


    public void ChangePlayer(SkillPlayerIconController button)
    {
        if (selectedPlayerIcon != null)
        {
            /// 違うアイコン押したときだけ
            if (selectedPlayerIcon == button) { return; }
            /// 前アイコンを半透明に
            selectedPlayerIcon.Image.ChangeColor(0.3f);
        }
        selectedPlayerIcon = button;
        /// 今回のアイコンを不透明に
        selectedPlayerIcon.Image.ChangeColor(1);
        /// 次のデータを表示する
        ResetUI();
    }

    private void ResetUI()
    {
        // Old panels are about to be destroyed, so the skill selection and get button are reset
        // with them.
        GetButton.Disable();
        selectedSkill = null;
        PlayerImage.sprite = selectedPlayerIcon.PlayerData.CharacterImage;
        PlayerImage.SetNativeSize();

        PlayerNameImage.sprite = selectedPlayerIcon.PlayerData.NameImage;
        PlayerAliasText.text = selectedPlayerIcon.PlayerData.Alias;
        PlayerDescription.text = selectedPlayerIcon.PlayerData.Description;

        var player = selectedPlayerIcon.PlayerData.Player;
        // Must run before the panel loop below, which compares against the fresh count.
        CountCleardStage();
        SkillPointText.text = "Skill Point: " + player.SkillPoint;

        SkillName.text = string.Empty;
        SkillDescription.text = string.Empty;
        SkillCost.text = string.Empty;

        foreach (Transform child in SkillPanelPrefabParent)
        {
            Destroy(child.gameObject);
        }

        foreach (var skill in player.Skills)
        {
            var obj = Instantiate(SkillPanelPrefab, SkillPanelPrefabParent);
            var panel = obj.GetComponent<SkillPanelController>();
            panel.SetSkill(skill);

            // Unowned skills are dimmed to alpha 0.5 when points are short or too few hamlets are
            // cleared; owned skills are never dimmed.
            if (!skill.Gotten && skill.PointCost > player.SkillPoint)
            {
                //まだ持ってなくて、ポイントが足りない場合は半透明にする
                panel.GetComponent<Image>().ChangeColor(0.5f);
            }
            else if (!skill.Gotten && skill.StageCountForRelease > selectedPlayerClearedStageCount)
            {
                //まだ持ってなくて、クリアした村が足りない場合は半透明にする
                panel.GetComponent<Image>().ChangeColor(0.5f);
            }
        }

    }

    public void SetSkill(SkillPanelController skill)
    {
        // Clicking the already selected panel does nothing.
        if (selectedSkill != skill)
        {
            ChangeSkill(skill);
        }
    }

    private void ChangeSkill(SkillPanelController skill)
    {
        if (selectedSkill != null)
            selectedSkill.transform.DOScale(1, 0.2f);
        selectedSkill = skill;
        SkillName.text = GetSkillName(skill.Skill.Name);
        SkillCost.text = "消費 Skill Point: " + skill.Skill.PointCost;

        // For example, StageCountForRelease 3 with 1 cleared gives diff 2: the text says 2 more
        // villages must be cleared, and the get button is hidden.
        var diff = skill.Skill.StageCountForRelease - selectedPlayerClearedStageCount;

        if (diff > 0)
        {
            SkillDescription.text = "このスキルはまだ解放されていません。"
                                  + "残り" + diff + "つの村をクリアする必要があります。";
            GetButton.SetActive(false);
        }
        else
        {
            SkillDescription.text = skill.Skill.Description;
            // Only spells add a second line with their Power cost.
            var spell = skill.Skill as Spell;
            if (spell != null)
            {
                SkillCost.text += Environment.NewLine + "消費 Power: " + spell.PowerCost;
            }

            var player = selectedPlayerIcon.PlayerData.Player;
            // Shown only for unowned skills within budget, so a cost of 5 with 5 points shows the
            // button.
            var active = !skill.Skill.Gotten && skill.Skill.PointCost <= player.SkillPoint;
            GetButton.SetActive(active);

        }

        skill.transform.DOScale(1.1f, 0.2f);
    }

    /// <summary>
    /// Breaks the line before the first 「, so "A「B」" becomes "A", a newline, then "「B」"; names
    /// without 「 stay as they are.
    /// </summary>
    private string GetSkillName(string skill)
    {
        if (skill.Contains("「"))
        {
            var idx = skill.IndexOf("「");
            return skill.Substring(0, idx) + Environment.NewLine + skill.Substring(idx);
        }
        return skill;
    }

    /// <summary>
    /// Needs a selectedSkill, which the get button ensures by appearing only for released,
    /// affordable skills. The ResetUI at the end redraws points and panels from the updated player.
    /// </summary>
    public void GetSelectedSkill()
    {
        var skill = selectedSkill.Skill;
        skill.Gotten = true;
        // The OnGotten callback runs only if one is set.
        if (skill.OnGotten != null) { skill.OnGotten(); }

        var player = selectedPlayerIcon.PlayerData.Player;
        player.GottenSkills.Add(skill.Id);
        player.SkillPoint -= skill.PointCost;
        selectedPlayerIcon.PlayerData.Player.Save();

        SaveManager.SendSkillLog(player, skill.Id);

        ResetUI();

    }

    /// <summary>
    /// Tutorial hamlets are skipped, and each other hamlet counts once when the player's high score
    /// there is above 0.
    /// </summary>
    private void CountCleardStage()
    {
        PlayerData playerData = selectedPlayerIcon.PlayerData;
        var hamlets = Hamlet.AllHamlets.Values;
        int count = 0;
        foreach (var hamlet in hamlets)
        {
            if (hamlet.IsTutorial()) { continue; }

            int high = hamlet.GetHiScore(playerData);

            if (high > 0) { count++; }
        }

        selectedPlayerClearedStageCount = count;
    }

    public void BackToMenu()
    {
        // Switches to the menu audio before fading to the Menu scene.
        SystemController.Singleton.ChangeAudio("Menu");
        FadeManager.Instance.LoadScene("Menu", 0.5f);
    }
}
