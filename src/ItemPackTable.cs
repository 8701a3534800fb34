/*
 * Stores the entries of every pack. Each row names a pack, either an item or a currency (idItem 0
 * with a money type), a count range and a weight. PackTable picks one entry at random with
 * GetRandomRecordFromPack or lists all of them with GetAllRecordsFromPack; both scan the whole
 * table for the pack id.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// idItem 0 marks a currency entry, whose kind is held in idMoneyType. minCount and maxCount bound
/// the quantity rolled for the entry, and weight sets its share in the random pick.
/// </summary>
public class ItemPackRecord : DBRecord
{
    //////////////////////////////////////////////////
    //	Variables.
    // ////////////////////////////////////////////////

    [DBField("idItem")] public int idItem;
    [DBField("idMoneyType")] public int idMoneyType;
    [DBField("idPack")] public int idPack;
    [DBField("maxCount")] public int maxCount;
    [DBField("minCount")] public int minCount;
    [DBField("weight")] public int weight;

    //////////////////////////////////////////////////
    //	Initialize.
    // ////////////////////////////////////////////////
    public ItemPackRecord(DBTable parentTable) : base(parentTable)
    {

    }

    //////////////////////////////////////////////////
    //	Methods.
    // ////////////////////////////////////////////////

    public MoneyType MoneyType
    {
        get
        {
            return (MoneyType)idMoneyType;
        }
        set
        {
            idMoneyType = (int)value;
        }
    }
}

public class ItemPackTable : DBTable
{
    //////////////////////////////////////////////////
    //	Variables.
    // ////////////////////////////////////////////////


    //////////////////////////////////////////////////
    //	Initialize.
    // ////////////////////////////////////////////////
    public ItemPackTable() : base(DBManager.database, "ItemPack", typeof(ItemPackRecord), false, false)
    {

    }

    //////////////////////////////////////////////////
    //	Inherited methods.
    // ////////////////////////////////////////////////
    protected override void LoadTestData()
    {
        ItemPackSetting[] itemPackSettings = Resources.LoadAll<ItemPackSetting>("Settings/DB/ItemPacks");
        int id = 0;
        foreach (ItemPackSetting setting in itemPackSettings)
        {
            ItemPackRecord record = MakeRecord() as ItemPackRecord;

            if (record == null)
                continue;

            id++;
            record.id = id++;
            // An asset with no item becomes a currency entry with idItem 0.
            record.idItem = setting.item != null ? setting.item.id : 0;
            record.idPack = setting.pack.id;
            record.MoneyType = setting.moneyType;
            record.weight = setting.weight;
            record.minCount = setting.minCount;
            record.maxCount = setting.maxCount;

            AddRecord(record);
        }
    }

    public ItemPackRecord GetRandomRecordFromPack(int idPack)
    {
        // An empty pack yields null, since neither loop below runs.
        List<ItemPackRecord> listOfItemsPackRecords = GetAllRecordsFromPack(idPack);

        int sumWeights = 0;

        foreach (ItemPackRecord record in listOfItemsPackRecords)
        {
            sumWeights += record.weight;
        }

        // Subtracting until below zero picks each entry in proportion to its weight; a zero weight
        // sum returns the first entry.
        int random = URandom.core.Range(0, sumWeights);

        foreach (ItemPackRecord record in listOfItemsPackRecords)
        {
            random -= record.weight;

            if (random < 0 || sumWeights == 0)
            {
                return record;
            }
        }

        return null;
    }

    public List<ItemPackRecord> GetAllRecordsFromPack(int idPack)
    {
        List<ItemPackRecord> listOfItemsPackRecords = new List<ItemPackRecord>();

        // Entries come back in table order, which decides which entry a zero weight sum picks.
        foreach (ItemPackRecord record in _records)
        {
            if (record.idPack == idPack)
            {
                listOfItemsPackRecords.Add(record);
            }
        }

        return listOfItemsPackRecords;
    }
}
