using System;

public class Skill
{
    public int Id;

    public string Name { get; set; }

    /// <summary> PointCost </summary>
    public int PointCost { get; set; }

    /// <summary> スペルデータ画面開放までに必要なStageData回数 </summary>
    public int StageCountForRelease { get; set; }

    /// <summary> 有効化 </summary>
    public bool Gotten { get; set; }

    /// <summary> DetailsPanelの説明文 </summary>
    public string Description { get; set; }

    /// <summary> スキルを取得させたい場合にここに処理を書く </summary>
    public Action OnGotten { get; set; }
}
