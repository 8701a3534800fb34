using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One pack of a chest: the pack is rolled minCount..maxCount times when the chest opens.
/// ChestPackType says what the pack holds, for the contents preview.
/// </summary>
public class ChestPackRecord : DBRecord
{
    [DBField("idChest")] public int idChest;
    [DBField("idPack")] public int idPack;
    [DBField("idChestPackType")] public int idChestPackType;
    [DBField("minCount")] public int minCount;
    [DBField("maxCount")] public int maxCount;

    public ChestPackRecord(DBTable parentTable) : base(parentTable)
    {
    }

    public ChestPackTypes ChestPackType
    {
        get
        {
            return (ChestPackTypes)idChestPackType;
        }
        set
        {
            idChestPackType = (int)value;
        }
    }

    /// <summary>
    /// Adds the total count range this chest pack can give to minMaxData. The 100000000 start value
    /// of ChestTable.GetMinMaxDataFromChest means "nothing added yet"; a pack holding only empty
    /// entries adds nothing.
    /// </summary>
    public MinMaxData ApplyMinMaxData(MinMaxData minMaxData, int idPack)
    {
        MinMaxData packRange;

        if (!GetPackRange(idPack, 0, out packRange))
            return minMaxData;

        if (minMaxData.minCount >= 100000000)
            minMaxData.minCount = 0;

        minMaxData.minCount += minCount * packRange.minCount;
        minMaxData.maxCount += maxCount * packRange.maxCount;

        return minMaxData;
    }

    /// <summary>
    /// Count range of one roll of a pack: the smallest and largest entry, a nested pack counting
    /// its rolls times its own range. An empty entry (no item, no money) can be rolled, so it
    /// counts as 0; false when the pack has nothing else.
    /// </summary>
    private static bool GetPackRange(int idPack, int depth, out MinMaxData range)
    {
        range = new MinMaxData { minCount = int.MaxValue, maxCount = 0 };
        bool found = false;
        bool hasEmpty = false;

        // Nested packs deeper than this are taken as a cycle in the data.
        if (depth > 8)
            return false;

        foreach (ItemPackRecord entry in DBManager.itemPackTable.GetAllRecordsFromPack(idPack))
        {
            int entryMin = entry.minCount;
            int entryMax = entry.maxCount;

            if (entry.idItem == 0)
            {
                if (entry.MoneyType == MoneyType.None)
                {
                    hasEmpty = true;
                    continue;
                }
            }
            else
            {
                ItemRecord itemRecord = DBManager.itemTable.GetRecordById<ItemRecord>(entry.idItem);
                PackRecord packRecord = itemRecord != null && itemRecord.ItemType == ItemType.Pack
                    ? DBManager.packTable.GetRecordByIdItem(itemRecord.id)
                    : null;

                if (packRecord != null)
                {
                    MinMaxData nested;
                    if (!GetPackRange(packRecord.id, depth + 1, out nested))
                    {
                        hasEmpty = true;
                        continue;
                    }

                    entryMin *= nested.minCount;
                    entryMax *= nested.maxCount;
                }
            }

            found = true;
            range.minCount = Mathf.Min(range.minCount, entryMin);
            range.maxCount = Mathf.Max(range.maxCount, entryMax);
        }

        if (!found)
            return false;

        if (hasEmpty)
            range.minCount = 0;

        return true;
    }
}

/// <summary>
/// Packs of every chest, from the ChestPackSetting assets; ids follow the load order from 1.
/// </summary>
public class ChestPackTable : DBTable
{
    public ChestPackTable() : base(DBManager.database, "ChestPack", typeof(ChestPackRecord), false, false)
    {
    }

    protected override void LoadTestData()
    {
        ChestPackSetting[] chestPackSettings = Resources.LoadAll<ChestPackSetting>("Settings/DB/ChestPacks");
        int id = 0;

        foreach (ChestPackSetting setting in chestPackSettings)
        {
            ChestPackRecord record = MakeRecord() as ChestPackRecord;

            if (record == null)
                continue;

            id++;
            record.id = id;
            record.idChest = setting.chestSetting.id;
            record.idPack = setting.packSetting.id;
            record.ChestPackType = setting.chestPackType;
            record.minCount = setting.minCount;
            record.maxCount = setting.maxCount;

            AddRecord(record);
        }
    }

    public List<ChestPackRecord> GetChestPackRecords(int idChest)
    {
        List<ChestPackRecord> records = new List<ChestPackRecord>();

        foreach (ChestPackRecord record in _records)
        {
            if (record.idChest == idChest)
                records.Add(record);
        }

        return records;
    }

    /// <summary>
    /// Rolls the chest pack: its pack minCount..maxCount times, the results merged.
    /// </summary>
    public List<ItemData> GetItemData(int idChestPack)
    {
        List<ItemData> itemDatas = new List<ItemData>();
        ChestPackRecord record = GetRecordById<ChestPackRecord>(idChestPack);

        if (record == null)
            return itemDatas;

        int count = URandom.core.Range(record.minCount, record.maxCount + 1);

        for (int i = 0; i < count; i++)
        {
            itemDatas = ChestTable.ApplyOneListToOther(DBManager.packTable.GetRandomItemData(record.idPack), itemDatas);
        }

        return itemDatas;
    }
}
