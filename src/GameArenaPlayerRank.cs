using UnityEngine;

/// <summary>
/// Pairs an arena setting with a player rank setting. GameArenaPlayerRankRecord stores arena and
/// rank ids.
/// </summary>
[CreateAssetMenu(menuName = "Settings/" + "DB/GameArenaPlayerRankSetting")]
public class GameArenaPlayerRankSetting : ScriptableObject
{
    public GameArenaSetting gameArenaSetting;
    public PlayerRankSetting playerRankSetting;
}

public class GameArenaPlayerRankRecord : DBRecord
{
    [DBField("idGameArena", 0, false, "", true)]
    public int idGameArena;
    [DBField("idPlayerRank", 0, false, "", true)]
    public int idPlayerRank;

    public GameArenaPlayerRankRecord(DBTable parentTable)
        : base(parentTable) 
    {}
}
