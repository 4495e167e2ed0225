/*
 * Senko and its nested Tenko and Kuuko variants are foxes that mark other characters with fox
 * fire, and they differ only in the flags their factory methods set. Init marks a random living
 * non-fox at setup. Being seen by a seer, guarded by a knight or bitten by a wolf marks that
 * character, depending on the flags. Kuuko also triggers BurnAll, which kills every living marked
 * character. The IsFoxFired flag on each Character is the shared state, and Fox.Init later reads
 * it to burn a marked character.
 */
using System.Collections.Generic;
using UnityEngine;

public class Senko : Fox
{
    /// <summary>
    /// Plain Senko only marks a character at Init. The disguise rates are copied unchanged into the
    /// inherited properties.
    /// </summary>
    public static Senko GenerateSenko(int seer, int shaman, int knight, int cat, int freemason)
    {
        return new Senko()
        {
            canFireInit = true,
            canFireSeer = false,
            canFireKnight = false,
            canFireWerewolf = false,
            canFireAll = false,
            DisguiseRateAsSeer = seer,
            DisguiseRateAsShaman = shaman,
            DisguiseRateAsKnight = knight,
            DisguiseRateAsCat = cat,
            DisguiseRateAsFreemason = freemason,
      };
    }
    /// <summary>
    /// Returns a Tenko typed as Senko, which also marks whoever sees, guards or bites it, but never
    /// burns everyone.
    /// </summary>
    public static Senko GenerateTenko(int seer, int shaman, int knight, int cat, int freemason)
    {
        return new Tenko()
        {
            canFireInit = true,
            canFireSeer = true,
            canFireKnight = true,
            canFireWerewolf = true,
            canFireAll = false,
            DisguiseRateAsSeer = seer,
            DisguiseRateAsShaman = shaman,
            DisguiseRateAsKnight = knight,
            DisguiseRateAsCat = cat,
            DisguiseRateAsFreemason = freemason,
      };
    }

    /// <summary>
    /// Kuuko enables every flag, so each seer check or punishment also burns all marked characters.
    /// </summary>
    public static Senko GenerateKuuko(int seer, int shaman, int knight, int cat, int freemason)
    {
        return new Kuuko()
        {
            canFireInit = true,
            canFireSeer = true,
            canFireKnight = true,
            canFireWerewolf = true,
            canFireAll = true,
            DisguiseRateAsSeer = seer,
            DisguiseRateAsShaman = shaman,
            DisguiseRateAsKnight = knight,
            DisguiseRateAsCat = cat,
            DisguiseRateAsFreemason = freemason,
      };
    }

    public class Tenko : Senko
    {
        public override RoleType GetRoleType()
        {
            return RoleType.Tenko;
        }

        internal override string NameInShort { get { return "天"; } }
    }
    public class Kuuko : Senko
    {
        public override RoleType GetRoleType()
        {
            return RoleType.Kuuko;
        }
        internal override string NameInShort { get { return "空"; } }
    }

    public override RoleType GetRoleType()
    {
        return RoleType.Senko;
    }

    internal override string NameInShort { get { return "仙"; } }

    /// <summary>
    /// Set only through the factory object initializers, so a Senko built any other way fires
    /// nothing.
    /// </summary>
    bool canFireInit = false;
    bool canFireSeer = false;
    bool canFireWerewolf = false;
    bool canFireKnight = false;
    bool canFireAll = false;

    //仙狐系狐火発火
    public override bool Seen(Character seer)
    {
        // Captured before base.Seen, so the mark and the burn still happen even if that call
        // leaves Self dead.
        bool wasDead = Self.Status.IsDead;
        bool result = base.Seen(seer);

        if (canFireSeer && !wasDead)
        {
            FoxFire(seer);
        }
        if (canFireAll && !wasDead)
        {
            // Runs after FoxFire, so the seer marked just now is burned in the same call.
            BurnAll();
        }
        return result;
    }

    public override void Punished()
    {
        base.Punished();
        // Not guarded by a death check, because punishment normally leaves Self dead.
        if (canFireAll)
        {
            BurnAll();
        }
    }

    private void BurnAll()
    {
        StageController.AddHistory(Self.NameWithRole + "の妖力が暴走しました。");

        // Iterating a FindAll copy instead of Alives keeps the loop independent of any change Kill
        // makes to the list of the living.
        List<Character> fireds = StageController.Singleton.Alives.FindAll(c => c.IsFoxFired);
        foreach (Character c in fireds)
        {
            StageController.AddHistory(c.NameWithRole + "に灯った狐火が突如として燃え広がりました。");
            StageController.Singleton.Kill(c);
        }
    }

    public override void Defended(Character knight)
    {
        base.Defended(knight);
        // Checked after the base call, so no mark is placed if the guard left Self dead.
        if (canFireKnight && !Self.Status.IsDead)
        {
            FoxFire(knight);
        }
    }

    public override bool Bitten(Character wolf)
    {
        bool result = base.Bitten(wolf);

        if (canFireWerewolf && !Self.Status.IsDead)
        {
            FoxFire(wolf);
        }
        return result;
    }

    /// <summary>
    /// Replaces Fox.Init without calling it, so a Senko never burns itself through the IsFoxFired
    /// check in the base class.
    /// </summary>
    public override void Init()
    {
        if (canFireInit && !Self.Status.IsDead)
        {
            // Other foxes and characters already marked are excluded, so the initial mark always
            // lands on a fresh non-fox.
            Character target = StageController.Singleton.Alives.FindRandom(c => !Fox.HasRole(c) && !c.IsFoxFired);
            FoxFire(target);
        }
    }

    //発火する.
    private void FoxFire(Character target)
    {
        // A second mark on the same target only adds a log entry and leaves the flag unchanged.
        if (target.IsFoxFired)
        {
            StageController.AddHistory(Self.NameWithRole + "が" + target.NameWithRole + "に狐火を灯そうとしましたが、既に点火されていました。");
        }
        else
        {
            target.IsFoxFired = true;
            StageController.AddHistory(Self.NameWithRole + "が" + target.NameWithRole + "に狐火を灯しました。");
        }
    }
}
