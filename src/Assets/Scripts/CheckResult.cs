/// <summary>
/// Records one check on a target, stamped with the stage's current day when it is constructed.
/// Status shows the target name with ● for werewolf or 〇 otherwise; when IsWerewolf is null, only
/// the name appears.
/// </summary>
public class CheckResult
{
    public CheckResult()
    {
        Day = StageController.Singleton.DayNum;
    }

    /// <summary>
    /// 判定を行った対象
    /// </summary>
    public Character Target { get; set; }

    /// <summary>
    /// 人狼か人狼以外か
    /// </summary>
    public bool? IsWerewolf { get; set; }

    /// <summary>
    /// 判定を行われた日
    /// </summary>
    public int Day { get; private set; }

    /// <summary>
    /// 表示用の状態
    /// </summary>
    public string Status
    {
        get
        {
            if (IsWerewolf.HasValue)
            {
                return Target.Name + (IsWerewolf.Value ? "●" : "〇");
            }
            return Target.Name;
        }
    }
}
