/*
 * Editor-creatable asset pairing a game arena setting with a player rank setting.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Settings/" + "DB/GameArenaPlayerRankSetting")]
public class GameArenaPlayerRankSetting : ScriptableObject
{
    public GameArenaSetting gameArenaSetting;
    public PlayerRankSetting playerRankSetting;
}
