using UnityEngine;

/// <summary>
/// プレイヤー毎のクリアアイコン
/// </summary>
public class PlayerDataController : MonoBehaviour
{
    public PlayerData player;
}
