using UnityEngine;

public class Citizen : Role
{
    internal override string NameInShort { get { return "村"; } }

    public override RoleType GetRoleType()
    {
        return RoleType.Citizen;
    }

    public override void Punished()
    {
        StageController.AddHistory(Self.NameWithRole + "は村人として濡れ衣で処刑されました。");
    }
}
