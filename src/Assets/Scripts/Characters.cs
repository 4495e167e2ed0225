/*
 * Builds the cast for one game from the characters assigned in the scene. Awake stores the
 * instance in a static field so other code can call GetCharacterList. That method copies All and,
 * when a spell is in play, removes the current hamlet's GM. It then puts the player's own
 * character first and fills the remaining places by random picks without replacement.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Characters : MonoBehaviour
{
    public static Characters Singleton;
    public Character[] All;

    void Awake()
    {
        Singleton = this;
    }

    public List<Character> GetCharacterList(int characterNum, Player player, bool hasSpell)
    {
        if (characterNum > All.Length)
        {
            throw new ArgumentException("the argument 'num' is " + characterNum + " witch is too large. need to be less than " + All.Length);
        }

        var candidates = new List<Character>(All);
        // SPが居る場合はGMを候補から除く
        if (hasSpell)
        {
            var gm = candidates.Find(c => c.Name == StageSaveData.CurrentHamlet.GmName);
            if (gm != null)
            {
                candidates.Remove(gm);
            }
        }

        var characters = new List<Character>();
        var self = candidates.Find(c => c.Name == player.Data.Name);
        candidates.Remove(self);
        characters.Add(self);
        player.Self = self;

        // Draws characterNum - 1 more characters. For example, characterNum 5 gives the player
        // plus four others, and removing each pick keeps them distinct.
        for (int i = 0; i < characterNum - 1; i++)
        {
            var character = candidates.GetRandom();
            candidates.Remove(character);
            characters.Add(character);
        }

        return characters;
    }
}
