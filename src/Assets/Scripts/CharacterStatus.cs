/// <summary>
/// Fixed set of life states with a private constructor, so only the four static instances exist and
/// they can be compared by reference. IsDead blocks abilities, while IsAliveInAppearance keeps a
/// silently killed character counted as living until found. Alive is the only state that is not
/// dead.
/// </summary>
public class CharacterStatus
{
    private CharacterStatus(string name, bool isDead, bool isAliveInAppearance)
    {
        Name = name;
        IsDead = isDead;
        IsAliveInAppearance = isAliveInAppearance;
    }

    /// <summary>
    /// true：占い等の能力行使が失敗する
    /// </summary>
    public bool IsDead
    {
        get;
        private set;
    }

    /// <summary>
    /// true：生存者としてカウントされる
    /// </summary>
    public bool IsAliveInAppearance
    {
        get;
        private set;
    }

    public string Name
    {
        get;
        set;
    }

    public static CharacterStatus Alive = new CharacterStatus("生存", false, true);
    public static CharacterStatus KilledSilently = new CharacterStatus("死亡（未発見）", true, true);
    public static CharacterStatus Killed = new CharacterStatus("死亡", true, false);
    public static CharacterStatus Punished = new CharacterStatus("処刑", true, false);
}
