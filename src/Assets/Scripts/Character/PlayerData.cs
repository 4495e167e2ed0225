using UnityEngine;

public class PlayerData : ScriptableObject
{
    private Player player;

    /// <summary> 名前の画像 </summary>
    public Sprite NameImage;

    /// <summary> キャラクターの画像 </summary>
    public Sprite CharacterImage;

    /// <summary> プレイヤーの読み込みやログで使われるキーの文字列 </summary>
    public string Key;

    /// <summary> 表示される名称 </summary>
    public string Name;

    /// <summary> エイリアス </summary>
    public string Alias;

    /// <summary> 説明文 </summary>
    [Multiline]
    public string Description;

    public Player Player
    {
        get
        {
            if (player == null)
            {
                player = Player.LoadPlayer(Key);
                player.Data = this;
            }
            return player;
        }
    }

    public void Clear()
    {
        player = null;
    }
}
