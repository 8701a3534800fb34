using UnityEngine;

/// <summary>
/// A player level; the id is the level and exp the total experience at which it is reached.
/// </summary>
public class PlayerLevelRecord : DBRecord
{
    [DBField("exp")] public int exp;

    public PlayerLevelRecord(DBTable parentTable) : base(parentTable)
    {
    }
}

/// <summary>
/// Levels from the PlayerLevelSetting assets, sorted by level.
/// </summary>
public class PlayerLevelTable : DBTable
{
    public PlayerLevelTable() : base(DBManager.database, "PlayerLevel", typeof(PlayerLevelRecord), false, false)
    {
        _records.Sort((item1, item2) => item1.id.CompareTo(item2.id));
    }

    protected override void LoadTestData()
    {
        PlayerLevelSetting[] settings = Resources.LoadAll<PlayerLevelSetting>("Settings/DB/PlayerLevels");

        foreach (PlayerLevelSetting setting in settings)
        {
            PlayerLevelRecord record = MakeRecord() as PlayerLevelRecord;

            if (record == null)
                continue;

            record.id = setting.level;
            record.exp = setting.exp;

            AddRecord(record);
        }
    }

    /// <summary>
    /// The highest level whose experience the total reaches; at least 1.
    /// </summary>
    public int GetLevelByExp(int exp)
    {
        int level = 1;

        foreach (PlayerLevelRecord record in _records)
        {
            if (record.exp <= exp && record.id > level)
                level = record.id;
        }

        return level;
    }
}
