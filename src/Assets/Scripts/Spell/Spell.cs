/*
 * Runs a spell either as an immediate Action or as a target-selection flow that ends in Callback
 * once a Character is picked. The Action-only path and RunCallBack both register the use with
 * StageController before the effect, then refresh kill messages, reset a dead punished character
 * and send a spell log.
 */
using System;

public class Spell : Skill
{
    public String ShortDescription { get; set; }

    /// <summary> パワー消費量 </summary>
    public int PowerCost { get; set; }

    /// <summary> プレイヤーが使って即効果を発動する処理、もしくは指定先を選ぶ処理 </summary>
    public Action Action { get; set; }

    /// <summary>使用する条件を満たしているかどうか。nullだったら常に満たしているとみなされます。満たしていなかったらコールバックできない（しない）</summary>
    public Func<bool> ActionCondition { get; set; }

    /// <summary>選んだ対象に対してコールバックさせる時の処理（Action使うとそっち優先したりしてるから競合に注意）</summary>
    public Action<Character> Callback { get; set; }

    /// <summary>
    /// 指定先を選択する時に、使用できない対象だったら終了。対象にできる者を選択可能にすると、
    /// 選択した後で使用できないことがわかるので、使用できないスペルもデフォルトで選択可能にしてる。
    /// </summary>
    public Func<Character, string> CallbackCondition { get; set; }

    public void CallSpell()
    {
        // Callback decides the branch: with no Callback an Action is required, and the use is
        // registered and logged here.
        if (Callback == null)
        {
            if (Action == null)
                throw new ArgumentException(Name + " does not have both Action and Callback.");

            // Action

            StageController.Singleton.UseSpell(this);
            this.Action();
            OnSpellExecuted();
        }
        else
        {
            // With both set, Action runs alone here without UseSpell or OnSpellExecuted; with only
            // Callback, the details panel picks a target and later calls RunCallBack.
            if (Action == null)
            {
                // Callback
                DetailsPanelController.Singleton.SelectSpellTarget(this);
            }
            else
            {
                // Action
                this.Action();
            }
        }
    }

    /// <summary>
    /// 直接対象を指定する形式の時、対象を指定するとこれが実行される。
    /// DetailsPanelコントローラから呼ばれます。
    /// </summary>
    public void RunCallBack(Character character)
    {
        // A non-empty string from CallbackCondition cancels the spell with that message; null or
        // empty lets it go ahead.
        if (CallbackCondition != null)
        {
            var message = CallbackCondition(character);
            if (!string.IsNullOrEmpty(message))
            {
                StageController.Singleton.CancelSpell(message);
                return;
            }
        }

        StageController.Singleton.UseSpell(this);
        this.Callback(character);
        OnSpellExecuted();
    }

    private void OnSpellExecuted()
    {
        var stageController = StageController.Singleton;
        stageController.RefreshKilledMessage();
        // The punished character is reset only when one exists and the spell just left it dead.
        if (stageController.PunishedCharacter != null && stageController.PunishedCharacter.Status.IsDead)
            stageController.ResetPunishedCharacter();

        // The log is sent after the stage state updates above.
        SaveManager.SendSpellLog(this, stageController.CurrentStage);
    }
}
