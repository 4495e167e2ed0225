/*
 * Logs a history entry saying this character was wrongly executed as a villager.
 */
using UnityEngine;

public partial class Citizen : Role
{
    public override void Punished()
    {
        StageController.AddHistory(Self.NameWithRole + "は村人として濡れ衣で処刑されました。");
    }
}
