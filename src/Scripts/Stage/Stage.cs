/*
 * Holds one stage's fixed data. The constructor parses a comma-separated string of role codes into
 * Role objects, and the hamlet id plus the stage number form the keys under which scores are
 * saved. Clear writes a score under the stage key, under the current player's key unless in
 * practice mode, and into the running total. IsOpened reads the previous stage's player-scoped
 * score to decide whether this stage is unlocked.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class Stage//ステージのマスターデータ
{
    public string HamletId { get; set; }
    /// <summary>
    /// Hamlet id followed by the stage number padded to two digits, e.g. id A and stage 3 give A03.
    /// </summary>
    public string Key { get { return GenerateKey(HamletId, Number); } } 

    /// <summary>
    /// Same key prefixed with the current player's key and an underscore, so it changes with
    /// StageSaveData.CurrentPlayer.
    /// </summary>
    public string PlayerKey { get { return GenerateKey(HamletId, Number, StageSaveData.CurrentPlayer.Data); } }
    public GmSpell GmSpell { get; private set; }

    public int Number { get; private set; }
    /// <summary>
    /// Equals the role count unless the five-argument constructor raises it.
    /// </summary>
    public int CharacterNum { get; private set; }
    public List<Role> Roles { get; private set; }

    //        "猫" - 猫(Cat)
    //        "村" - 村人(Citizen)
    //        "共" - 共有者(Freemason)
    //        "騎" - 騎士(Knight)
    //        "占" - 占い師(Seer)
    //        "霊" - 霊媒師(Shaman)
    //        "狂N" - 狂人(Psycho)シリーズ N=なし,1,2,3
    //        "狼N" - 人狼(Werewolf)シリーズ N=なし,1,2,3,4,5,6
    //        "狐N" - 妖狐(Fox)シリーズ N=なし,1,2,3,4
    //        "化N" - 化け(Bakeneko)シリーズ N=N,H,H2
    //        "形N" - 人形(Doll)シリーズ N=N,H,L
    //        "仙1"-"空2" - 上物各種
    public Stage(Hamlet hamlet, int num, GmSpell gmSpell, string roleStr)
    {
        HamletId = hamlet.Id;
        Number = num;

        GmSpell = gmSpell;

        Roles = new List<Role>();

        // Codes are split on commas only and not trimmed, so "占, 霊" yields " 霊", which ConvertRole
        // rejects; an empty string yields one empty code, which also throws.
        string[] rs = roleStr.Split(',');

        foreach (string r in rs)
        {
            // Roles keep the order of the string, which GetFormationString later reflects.
            Roles.Add(ConvertRole(r));
        }
        CharacterNum = Roles.Count;
    }

    public Stage(Hamlet hamlet,
        int num,
        GmSpell gmSpell,
        int characterNum,
        string roleStr)
        :
        this(hamlet, num, gmSpell, roleStr)
    {
        // The count may exceed the roles listed but never fall below them; e.g. three codes with
        // characterNum 5 are accepted, while characterNum 2 throws.
        if (characterNum < Roles.Count)
        {
            throw new ArgumentException(characterNum + " > " + Roles.Count);
        }
        CharacterNum = characterNum;
    }

    private Role ConvertRole(string role)
    {
        // Codes must match exactly; bare 狼, 狐 and 化N use their default constructors, while bare 狂
        // and the suffixed variants set all five disguise rates explicitly.
        switch (role)
        {
            case "猫":
                return new Cat();
            case "村":
                return new Citizen();
            case "共":
                return new Freemason();
            case "騎":
                return new Knight();
            case "占":
                return new Seer();
            case "霊":
                return new Shaman();
            case "狂":
                // Each Psycho variant differs only in the five rates it assigns.
                return new Psycho
                {
                    DisguiseRateAsSeer = 100,
                    DisguiseRateAsShaman = 65,
                    DisguiseRateAsKnight = 15,
                    DisguiseRateAsCat = 45,
                    DisguiseRateAsFreemason = 35
                };
            case "狂1":
                return new Psycho
                {
                    DisguiseRateAsSeer = 75,
                    DisguiseRateAsShaman = 65,
                    DisguiseRateAsKnight = 15,
                    DisguiseRateAsCat = 45,
                    DisguiseRateAsFreemason = 35
                };
            case "狂2":
                return new Psycho
                {
                    DisguiseRateAsSeer = 15,
                    DisguiseRateAsShaman = 55,
                    DisguiseRateAsKnight = 25,
                    DisguiseRateAsCat = 55,
                    DisguiseRateAsFreemason = 65
                };
            case "狂3":
                return new Psycho
                {
                    DisguiseRateAsSeer = 55,
                    DisguiseRateAsShaman = 5,
                    DisguiseRateAsKnight = 35,
                    DisguiseRateAsCat = 60,
                    DisguiseRateAsFreemason = 70
                };
            case "狼":
                return new Werewolf();
            case "狼1":
                return new Werewolf
                {
                    DisguiseRateAsSeer = 5,
                    DisguiseRateAsShaman = 5,
                    DisguiseRateAsKnight = 5,
                    DisguiseRateAsCat = 5,
                    DisguiseRateAsFreemason = 5
                };
            case "狼2":
                return new Werewolf
                {
                    DisguiseRateAsSeer = 65,
                    DisguiseRateAsShaman = 55,
                    DisguiseRateAsKnight = 15,
                    DisguiseRateAsCat = 40,
                    DisguiseRateAsFreemason = 25
                };
            case "狼3":
                return new Werewolf
                {
                    DisguiseRateAsSeer = 15,
                    DisguiseRateAsShaman = 60,
                    DisguiseRateAsKnight = 25,
                    DisguiseRateAsCat = 45,
                    DisguiseRateAsFreemason = 45
                };
            case "狼4":
                return new Werewolf
                {
                    DisguiseRateAsSeer = 20,
                    DisguiseRateAsShaman = 35,
                    DisguiseRateAsKnight = 5,
                    DisguiseRateAsCat = 65,
                    DisguiseRateAsFreemason = 75
                };
            case "狼5":
                return new Werewolf
                {
                    DisguiseRateAsSeer = 45,
                    DisguiseRateAsShaman = 5,
                    DisguiseRateAsKnight = 25,
                    DisguiseRateAsCat = 35,
                    DisguiseRateAsFreemason = 45
                };
            case "狼6":
                return new Werewolf
                {
                    DisguiseRateAsSeer = 20,
                    DisguiseRateAsShaman = 20,
                    DisguiseRateAsKnight = 20,
                    DisguiseRateAsCat = 20,
                    DisguiseRateAsFreemason = 20
                };
            case "狐":
                return new Fox();
            case "狐1":
                return new Fox
                {
                    DisguiseRateAsSeer = 20,
                    DisguiseRateAsShaman = 20,
                    DisguiseRateAsKnight = 20,
                    DisguiseRateAsCat = 20,
                    DisguiseRateAsFreemason = 20
                };
            case "狐2":
                return new Fox
                {
                    DisguiseRateAsSeer = 35,
                    DisguiseRateAsShaman = 35,
                    DisguiseRateAsKnight = 35,
                    DisguiseRateAsCat = 35,
                    DisguiseRateAsFreemason = 35
                };
            case "狐3":
                return new Fox
                {
                    DisguiseRateAsSeer = 55,
                    DisguiseRateAsShaman = 5,
                    DisguiseRateAsKnight = 35,
                    DisguiseRateAsCat = 35,
                    DisguiseRateAsFreemason = 35
                };
            case "狐4":
                return new Fox
                {
                    DisguiseRateAsSeer = 10,
                    DisguiseRateAsShaman = 10,
                    DisguiseRateAsKnight = 15,
                    DisguiseRateAsCat = 85,
                    DisguiseRateAsFreemason = 25
                };
            // Doll variants come from factory methods rather than from rates set here.
            case "形N":
                return Doll.GenerateAsNormal();
            case "形H":
                return Doll.GenerateAsHard();
            case "形L":
                return Doll.GenerateAsLunatic();
            case "化N":
                return new Bakeneko();
            case "化H":
                return new Bakeneko
                {
                    DisguiseRateAsSeer = 65,
                    DisguiseRateAsShaman = 55,
                    DisguiseRateAsKnight = 0,
                    DisguiseRateAsCat = 40,
                    DisguiseRateAsFreemason = 25
                };
            case "化H2":
                return new Bakeneko
                {
                    DisguiseRateAsSeer = 15,
                    DisguiseRateAsShaman = 55,
                    DisguiseRateAsKnight = 5,
                    DisguiseRateAsCat = 45,
                    DisguiseRateAsFreemason = 45
                }
                ;
            // Each Senko-family code passes the same value to all five parameters: 30 for the 1
            // variants and 10 for the 2 variants.
            case "仙1":
                return Senko.GenerateSenko(30, 30, 30, 30, 30);
            case "仙2":
                return Senko.GenerateSenko(10, 10, 10, 10, 10);
            case "天1":
                return Senko.GenerateTenko(30, 30, 30, 30, 30);
            case "天2":
                return Senko.GenerateTenko(10, 10, 10, 10, 10);
            case "空1":
                return Senko.GenerateKuuko(30, 30, 30, 30, 30);
            case "空2":
                return Senko.GenerateKuuko(10, 10, 10, 10, 10);
            default:
                // Unknown codes throw, so one bad entry aborts building the whole stage.
                throw new ArgumentException("Role name " + role + "is unexpected.");
        }
    }

    public string GetFormationString()
    {
        // Concatenates each role's short name in list order, e.g. a Seer then a Shaman gives 占霊;
        // with no roles the result is an empty string.
        string result = string.Empty;
        foreach (Role role in Roles)
        {
            result += role.NameInShort;
        }
        return result;
    }

    /// <summary>
    /// The game-wide key is updated even in practice mode, so practice clears still count there and
    /// in TotalScore.
    /// </summary>
    public void Clear(int score)
    {
        //ゲームスコア
        SaveManager.UpdateScore(Key, score);

        //プレイヤースコア
        if (!StageSaveData.Instance.IsPractice)
        {
            SaveManager.UpdateScore(PlayerKey, score);
        }


        //トータルスコア
        StageSaveData.Instance.TotalScore += score;
    }

    private static string GenerateKey(string hamletId, int number, PlayerData playerData = null)
    {
        // The 00 format pads to at least two digits: 3 becomes 03, 12 stays 12, and 123 stays 123
        // without truncation.
        string result = hamletId + number.ToString("00");
        // Without player data the shared key is returned; with it, the player's key and an
        // underscore go in front, e.g. P_A03 for a player key P.
        if (playerData != null)
        {
            return playerData.Key + "_" + result;
        }
        return result;
    }

    public bool IsOpened(PlayerData playerData)
    {
        // Stage 1 is always open; any later stage opens only once the previous stage has a saved
        // score above zero under the given player's key.
        if (Number == 1)
        {
            return true;
        }
        // Passing null playerData checks the game-wide key of the previous stage instead, e.g. A02
        // for stage 3.
        return SaveManager.LoadScore(GenerateKey(HamletId, Number - 1, playerData)) > 0;
    }

}
