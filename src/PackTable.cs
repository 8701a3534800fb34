/*
 * Expands packs into lists of items and currencies. GetRandomItemData rolls one weighted entry per
 * pack with a random quantity, while GetAllItemData lists every entry once. Both recurse into
 * entries that are themselves packs, found through the pack's item id, and merge results with
 * ChestTable.ApplyOneListToOther. _packControList holds the pack ids currently being expanded, so
 * a pack that contains itself, directly or through other packs, is caught.
 */
using System.Collections.Generic;
using UnityEngine;

public class PackTable : DBTable
{
    //////////////////////////////////////////////////
    //	Variables.
    // ////////////////////////////////////////////////

    private List<int> _packControList = new List<int>();

    //////////////////////////////////////////////////
    //	Initialize.
    // ////////////////////////////////////////////////
    public PackTable() : base(DBManager.database, "Pack", typeof(PackRecord), false, false)
    {

    }

    //////////////////////////////////////////////////
    //	Inherited methods.
    // ////////////////////////////////////////////////
    protected override void LoadTestData()
    {
        PackSetting[] packSettings = Resources.LoadAll<PackSetting>("Settings/DB/Packs");

        foreach (PackSetting setting in packSettings)
        {
            PackRecord record = MakeRecord() as PackRecord;

            if (record == null)
                continue;

            record.id = setting.id;
            record.idItem = setting.item.id;
            record.code = setting.code;

            AddRecord(record);
        }
    }

    public List<ItemData> GetRandomItemData(int idPack)
    {
        List<ItemData> listOfItemData = new List<ItemData>();

        // Meeting a pack that is already on the chain means a loop. It is logged and contributes
        // nothing, which stops the recursion.
        if (_packControList.Contains(idPack))
        {
            Debug.LogError("Find cycle link in idPack = " + idPack);
            return listOfItemData;
        }

        _packControList.Add(idPack);

        ItemPackRecord itemPackRecord = DBManager.itemPackTable.GetRandomRecordFromPack(idPack);

        // For an item the rolled value is its quantity; for a nested pack it is how many times
        // that pack is rolled.
        int cnt = URandom.core.Range(itemPackRecord.minCount, itemPackRecord.maxCount + 1);

        // idItem 0 means a currency entry of the stored money type, with no item attached.
        if (itemPackRecord.idItem == 0)
        {
            ItemData data = new ItemData
            {
                moneyType = (MoneyType)itemPackRecord.idMoneyType,
                count = cnt
            };
            listOfItemData.Add(data);
        }
        else
        {
            ItemRecord itemRecord = DBManager.itemTable.GetRecordById<ItemRecord>(itemPackRecord.idItem);

            if (itemRecord.ItemType != ItemType.Pack)
            {
                ItemData data = new ItemData
                {
                    moneyType = MoneyType.None,
                    idItem = itemRecord.id,
                    count = cnt
                };

                listOfItemData.Add(data);
            }
            else
            {
                PackRecord packRecord = GetRecordByIdItem(itemRecord.id);
                // Each roll of the nested pack is independent, and merging adds up repeated
                // entries. A pack rolled 3 times that yields gold each time gives one gold entry
                // with the three amounts summed.
                for (int i = 0; i < cnt; i++)
                {
                    listOfItemData = ChestTable.ApplyOneListToOther(
                        DBManager.packTable.GetRandomItemData(packRecord.id),
                        listOfItemData);
                }
            }
        }
        // Popped after all nested packs are done, so sibling branches may expand this pack again.
        _packControList.Remove(idPack);

        return listOfItemData;
    }

    public List<ItemData> GetAllItemData(int idPack)
    {
        List<ItemData> listOfItemData = new List<ItemData>();
        if (_packControList.Contains(idPack))
        {
            Debug.LogError("Find cycle link in idPack = " + idPack);
            return listOfItemData;
        }

        _packControList.Add(idPack);
        List<ItemPackRecord> itemPackRecordsRecord = DBManager.itemPackTable.GetAllRecordsFromPack(idPack);

        foreach (ItemPackRecord itemPackRecord in itemPackRecordsRecord)
        {
            // Every entry counts once here, so the list shows what a pack can give rather than how
            // much.
            int cnt = 1;
            if (itemPackRecord.idItem == 0)
            {
                ItemData data = new ItemData
                {
                    moneyType = (MoneyType)itemPackRecord.idMoneyType,
                    count = cnt
                };
                listOfItemData.Add(data);
            }
            else
            {
                ItemRecord itemRecord = DBManager.itemTable.GetRecordById<ItemRecord>(itemPackRecord.idItem);

                if (itemRecord.ItemType != ItemType.Pack)
                {
                    ItemData data = new ItemData
                    {
                        moneyType = MoneyType.None,
                        idItem = itemRecord.id,
                        count = cnt
                    };

                    listOfItemData.Add(data);
                }
                else
                {
                    PackRecord packRecord = GetRecordByIdItem(itemRecord.id);
                    for (int i = 0; i < cnt; i++)
                    {
                        listOfItemData = ChestTable.ApplyOneListToOther(
                            DBManager.packTable.GetAllItemData(packRecord.id),
                            listOfItemData);
                    }
                }
            }
        }
        _packControList.Remove(idPack);
        return listOfItemData;
    }

    public PackRecord GetRecordByIdItem(int idItem)
    {
        // Returns the first pack whose item id matches, or null. This is how an item of type Pack
        // leads to its pack.
        foreach (PackRecord r in _records)
        {
            if (r.idItem == idItem)
                return r;
        }

        return null;
    }
}
