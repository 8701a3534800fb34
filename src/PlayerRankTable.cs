using UnityEngine;

/// <summary>
/// A player rank; the id is the rank number. raiting is the rating at which the rank is reached,
/// tankSlotCount the number of weapon shop slots open at it, idChestShop1..4 the shop's chests
/// (the first is free), and the reward money is paid for each win at this rank.
/// </summary>
public class PlayerRankRecord : DBRecord
{
    [DBField("name")] public string name;
    [DBField("raiting")] public int raiting;
    [DBField("tankSlotCount")] public int tankSlotCount;
    [DBField("idChestShop1")] public int idChestShop1;
    [DBField("idChestShop2")] public int idChestShop2;
    [DBField("idChestShop3")] public int idChestShop3;
    [DBField("idChestShop4")] public int idChestShop4;
    [DBField("idRewardMoneyType")] public int idRewardMoneyType;
    [DBField("rewardMoneyCount")] public int rewardMoneyCount;

    public Color color;

    public PlayerRankRecord(DBTable parentTable) : base(parentTable)
    {
    }
}

/// <summary>
/// Ranks from the PlayerRankSetting assets, sorted by rank.
/// </summary>
public class PlayerRankTable : DBTable
{
    public PlayerRankTable() : base(DBManager.database, "PlayerRank", typeof(PlayerRankRecord), false, false)
    {
        _records.Sort((item1, item2) => item1.id.CompareTo(item2.id));
    }

    protected override void LoadTestData()
    {
        PlayerRankSetting[] settings = Resources.LoadAll<PlayerRankSetting>("Settings/DB/PlayerRanks");

        foreach (PlayerRankSetting setting in settings)
        {
            PlayerRankRecord record = MakeRecord() as PlayerRankRecord;

            if (record == null)
                continue;

            record.id = setting.id;
            record.name = setting.rankName;
            record.raiting = setting.raiting;
            record.color = setting.color;
            record.tankSlotCount = setting.tankSlotCount;
            record.idChestShop1 = setting.chestShop1 != null ? setting.chestShop1.id : 0;
            record.idChestShop2 = setting.chestShop2 != null ? setting.chestShop2.id : 0;
            record.idChestShop3 = setting.chestShop3 != null ? setting.chestShop3.id : 0;
            record.idChestShop4 = setting.chestShop4 != null ? setting.chestShop4.id : 0;
            record.idRewardMoneyType = (int)setting.rewardMoneyType;
            record.rewardMoneyCount = setting.rewardMoneyCount;

            AddRecord(record);
        }
    }

    /// <summary>
    /// Money for a win at this rank; an unknown rank pays nothing.
    /// </summary>
    public void GetRewardOnWin(int playerRank, out MoneyType moneyType, out int moneyCount)
    {
        PlayerRankRecord record = GetRecordById<PlayerRankRecord>(playerRank);

        moneyType = record != null ? (MoneyType)record.idRewardMoneyType : MoneyType.None;
        moneyCount = record != null ? record.rewardMoneyCount : 0;
    }

    /// <summary>
    /// The first rank at which the weapon shop slot (1-based) is open; 0 if no rank opens it.
    /// </summary>
    public int GetRankWhenWeaponCardSlotOpen(int slot)
    {
        foreach (PlayerRankRecord record in _records)
        {
            if (record.tankSlotCount >= slot)
                return record.id;
        }

        return 0;
    }

    /// <summary>
    /// The highest rank whose rating threshold the rating reaches; the first rank below every
    /// threshold.
    /// </summary>
    public int GetRankByRaiting(int raiting)
    {
        int rank = _records.Count > 0 ? _records[0].id : 1;

        foreach (PlayerRankRecord record in _records)
        {
            if (record.raiting <= raiting)
                rank = record.id;
        }

        return rank;
    }
}
