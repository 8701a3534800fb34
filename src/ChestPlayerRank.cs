/*
 * Links a chest to a player rank in two forms: an editor asset that holds references to both
 * settings, and a database record that stores their integer ids.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Settings/" + "DB/ChestPlayerRankSetting")]
public class ChestPlayerRankSetting : ScriptableObject
{
    public ChestSetting chestSetting;
    public PlayerRankSetting playerRankSetting;
}

public class ChestPlayerRankRecord : DBRecord
{
    [DBField("idChest", 0, false, "", true)]
    public int idChest;
    [DBField("idPlayerRank", 0, false, "", true)]
    public int idPlayerRank;

    public ChestPlayerRankRecord(DBTable parentTable)
        : base(parentTable) 
    {}
}
