using System;

public class GmSpell
{
    /// <summary>
    /// スペル名
    /// </summary>
    public string Name { get; set; }

    /// <summary>
    /// 表示テキスト
    /// </summary>
    public string Description { get; set; }

    /// <summary>
    /// ゲーム開始時の処理
    /// </summary>
    public Action Initialize { get; set; }

    /// <summary>
    /// 毎日処理
    /// </summary>
    public Action DairyAction { get; set; }

    /// <summary>
    /// エンド時の処理(占い等)
    /// </summary>
    public Action FinishAction { get; set; }

    /// <summary>
    /// COと未判定が同数以下でも致し方の無いスペルか
    /// </summary>
    public bool MayBeSilent { get; set; }
}
