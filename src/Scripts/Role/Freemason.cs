/// <summary>
/// Freemason role. SelfStyledAsFreemason looks up another Freemason on stage and stores it in Pair,
/// and GetCoString names Pair in the claim text, so GetCoString relies on that lookup having run
/// first.
/// </summary>
public class Freemason : Role
{
    internal override string NameInShort
    {
        get { return "共"; }
    }

    private Character Pair { get; set; }

    public override RoleType GetRoleType()
    {
        return RoleType.Freemason;
    }
    
    /// <summary>
    /// 共鳴者としてCOする
    /// </summary>
    public override bool SelfStyledAsFreemason()
    {
        Pair = StageController.Singleton.CharactersOnStage.Find(c => c.HasRole(RoleType.Freemason) && c != Self);
        return true;
    }

    public override string GetCoString()
    {
        return Name + "CO (P: " + Pair.Name + ")";
    }
}
