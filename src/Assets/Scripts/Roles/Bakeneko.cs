/*
 * Psycho role variant that reports the Bakeneko role type. It handles punishment and biting
 * through Cat's shared handlers, passing false as their flag argument.
 */
using UnityEngine;

public class Bakeneko : Psycho
{
    internal override string NameInShort
    {
        get
        {
            return "化";
        }
    }

    public override RoleType GetRoleType()
    {
        return RoleType.Bakeneko;
    }

    // 猫又呪殺対象を設定
    public override void Punished()
    {
        // Curse candidates come from the ChenHamlet singleton.
        var candidates = ChenHamlet.Singleton.GetCurseCandidates();

        Cat.OnPunished(Self, false, candidates);
    }

    // 猫又噛み判定
    public override bool Bitten(Character wolf)
    {
        return Cat.OnBitten(Self, wolf, false);
    }
}
