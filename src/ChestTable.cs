/*
 * Holds chest definitions and turns them into prices and contents. A chest's cost comes from its
 * linked item record, and a chest sitting in a user slot is discounted by its remaining timer.
 * Contents are built in two steps: the item lists of every pack linked to the chest are merged
 * through ApplyOneListToOther, and then a cap limits how many distinct cards of each rarity
 * remain. The per-rarity caps are gathered into an array by the constructor. Random chest choice
 * and min/max count ranges read their candidate chests and packs from the chest rank and chest
 * pack tables.
 */
using System.Collections.Generic;
using UnityEngine;

public class ChestTable : DBTable
{
    //////////////////////////////////////////////////
    //	Variables.
    // ////////////////////////////////////////////////


    //////////////////////////////////////////////////
    //	Initialize.
    // ////////////////////////////////////////////////
    public ChestTable() : base(DBManager.database, "Chest", typeof(ChestRecord), false, false)
    {
        // Packs the three per-rarity caps into one array indexed by ItemRarity, so
        // ApplyMaxDifferentCards can look a cap up by casting the rarity. Any rarity other than
        // Common, Rare and Epic keeps 0 here, which ApplyMaxDifferentCards treats as no cap.
        foreach (ChestRecord record in this.Records)
        {
            record.maxDifferentCards = new int[(int)ItemRarity.ItemRarityCount];
            record.maxDifferentCards[(int)ItemRarity.Common] = record.maxCommonDifferentCards;
            record.maxDifferentCards[(int)ItemRarity.Rare] = record.maxRareDifferentCards;
            record.maxDifferentCards[(int)ItemRarity.Epic] = record.maxEpicDifferentCards;
        }
    }

    //////////////////////////////////////////////////
    //	Inherited methods.
    // ////////////////////////////////////////////////
    protected override void LoadTestData()
    {
        // Each asset becomes one record that keeps the asset's own id. idItem links the chest to
        // the item record that carries its price and money type.
        ChestSetting[] chestSettings = Resources.LoadAll<ChestSetting>("Settings/DB/Chests");

        foreach (ChestSetting chestSetting in chestSettings)
        {
            ChestRecord chestRecord = MakeRecord() as ChestRecord;

            if (chestRecord == null)
                continue;

            chestRecord.id = chestSetting.id;
            chestRecord.idItem = chestSetting.itemSetting.id;
            chestRecord.name = chestSetting.chestName;
            chestRecord.weight = chestSetting.weight;
            chestRecord.timeToOpen = chestSetting.timeToOpen;
            chestRecord.prefabName = chestSetting.prefabName;
            chestRecord.maxCommonDifferentCards = chestSetting.maxCommonDifferentCards;
            chestRecord.maxRareDifferentCards = chestSetting.maxRareDifferentCards;
            chestRecord.maxEpicDifferentCards = chestSetting.maxEpicDifferentCards;
            AddRecord(chestRecord);
        }
    }

    public void GetChestCost(int idChest, out MoneyType moneyType, out int cost)
    {
        // Price is not stored on the chest itself; it is read from the item record the chest
        // points to, so the chest and item tables must hold matching ids.
        ChestRecord record = this.GetRecordById<ChestRecord>(idChest);

        ItemRecord item = DBManager.itemTable.GetRecordById<ItemRecord>(record.idItem);

        moneyType = item.MoneyType;
        cost = item.cost.GetValue();
    }

    public void GetChestCostInSlot(int slot, out MoneyType moneyType, out int cost)
    {
        int idChest = UserDBManager.user.GetChestInSlot(slot);

        // A chest id of 0 marks an empty slot, which costs nothing and has no money type.
        if (idChest == 0)
        {
            moneyType = MoneyType.None;
            cost = 0;
            return;
        }

        ChestRecord record = this.GetRecordById<ChestRecord>(idChest);

        ItemRecord item = DBManager.itemTable.GetRecordById<ItemRecord>(record.idItem);

        moneyType = item.MoneyType;
        cost = item.cost.GetValue();

        float time = UserDBManager.user.GetChestTimerInSlot(slot);

        // While the timer still runs, the full price is scaled by the share of opening time left:
        // cost 100 with 30 left of 120 gives 25. The floor of 1 keeps a nearly finished chest from
        // becoming free, e.g. 0.5 left of 120 rounds to 0 and becomes 1.
        if (time > 0)
        {
            cost = Mathf.Max(Mathf.RoundToInt(cost * time / record.timeToOpen), 1);
        }
        else if (UserDBManager.user.IsChestReadyInSlot(slot))
        {
            // With no time left, a chest the user record reports as ready is free. Otherwise, such
            // as when the slot's timer hasn't started, the full item price stands.
            cost = 0;
        }
    }

    public ChestRecord GetRandomChest(int playerRank)
    {
        // Candidates are the chest ids that the chest rank table lists for this rank. Their
        // weights are summed first to set the range of the random draw.
        List<int> listOfIdChests = DBManager.chestPlayerRankTable.GetChestsByPlayerRank(playerRank);

        int sumWeights = 0;

        foreach (int idChest in listOfIdChests)
        {
            sumWeights += GetRecordById<ChestRecord>(idChest).weight;
        }

        // Subtracting weights until the value drops below zero selects a chest in proportion to
        // its weight; with a zero weight sum the first candidate is returned, and an empty
        // candidate list returns null.
        int random = URandom.gameplay.Range(0, sumWeights);

        foreach (int idChest in listOfIdChests)
        {
            random -= GetRecordById<ChestRecord>(idChest).weight;

            if (random < 0 || sumWeights == 0)
            {
                return GetRecordById<ChestRecord>(idChest);
            }
        }

        return null;
    }

    public List<ItemData> GetChestItems(int idChest)
    {
        List<ItemData> itemDatas = new List<ItemData>();

        // Each pack linked to the chest contributes its item list. The lists are merged into one,
        // so a repeated item or currency adds up instead of appearing twice.
        List<ChestPackRecord> chestPackRecords = DBManager.chestPackTable.GetChestPackRecords(idChest);

        foreach (ChestPackRecord chestPackRecord in chestPackRecords)
        {
            itemDatas = ApplyOneListToOther(DBManager.chestPackTable.GetItemData(chestPackRecord.id), itemDatas);
        }

        ChestRecord chestRecord = DBManager.chestTable.GetRecordById<ChestRecord>(idChest);

        // The caps are applied after merging, so they limit distinct cards across all packs
        // together.
        itemDatas = ApplyMaxDifferentCards(itemDatas, chestRecord.maxDifferentCards);

        return itemDatas;
    }

    private List<ItemData> ApplyMaxDifferentCards(List<ItemData> itemDatas, int[] maxDifferentCards)
    {

        // An empty cap array means no limits were set, so the list comes back unchanged.
        if (maxDifferentCards.Length == 0)
            return itemDatas;

        Dictionary<ItemRarity, List<ItemData>> dataByItemRarity = new Dictionary<ItemRarity, List<ItemData>>();
        Dictionary<ItemRarity, List<ItemData>> dataByItemRarityAfterCompress = new Dictionary<ItemRarity, List<ItemData>>();
        List<ItemData> moneyList = new List<ItemData>();

        // Entries are split into money (idItem 0), which is kept aside in full, and cards grouped
        // by their item's rarity. A card whose item record isn't found is dropped from the result.
        foreach (ItemData itemData in itemDatas)
        {
            if (itemData.idItem == 0)
            {
                moneyList.Add(itemData);
                continue;
            }

            ItemRecord itemRecord = DBManager.itemTable.GetRecordById<ItemRecord>(itemData.idItem);

            if (itemRecord == null)
                continue;

            if (!dataByItemRarity.ContainsKey(itemRecord.ItemRarity))
            {
                dataByItemRarity.Add(itemRecord.ItemRarity, new List<ItemData>());
            }

            dataByItemRarity[itemRecord.ItemRarity].Add(itemData);
        }

        foreach (KeyValuePair<ItemRarity, List<ItemData>> kvp in dataByItemRarity)
        {
            // A cap of 0 or less, or a group already within its cap, passes through as is. Only
            // larger groups are reduced by CompressData, which also removes entries from the list
            // it is given.
            if (maxDifferentCards[(int)kvp.Key] <= 0 ||
               (kvp.Value.Count <= maxDifferentCards[(int)kvp.Key]))
            {
                dataByItemRarityAfterCompress.Add(kvp.Key, kvp.Value);
                continue;
            }

            dataByItemRarityAfterCompress.Add(kvp.Key,
                CompressData(kvp.Value, maxDifferentCards[(int)kvp.Key]));
        }

        // Money entries come first in the result, followed by the card groups.
        List<ItemData> resultItemDatas = new List<ItemData>();

        foreach (ItemData itemData in moneyList)
        {
            resultItemDatas.Add(itemData);
        }

        foreach (KeyValuePair<ItemRarity, List<ItemData>> kvp in dataByItemRarityAfterCompress)
        {
            resultItemDatas.AddRange(kvp.Value);
        }

        return resultItemDatas;

    }

    /// <summary>
    /// Keeps count randomly chosen entries and folds the quantities of the rest into them, so the
    /// total card count is kept while the number of distinct cards drops to count. The caller
    /// passes count above zero and below datas.Count, which keeps the division and the random
    /// indices in range. Chosen entries are removed from datas, so datas is changed in place.
    /// </summary>
    private List<ItemData> CompressData(List<ItemData> datas, int count)
    {
        List<ItemData> commpressedData = new List<ItemData>();

        for (int i = 0; i < count; i++)
        {
            int randomIndex = URandom.core.Range(0, datas.Count);

            commpressedData.Add(datas[randomIndex]);
            datas.RemoveAt(randomIndex);
        }

        int totalCount = 0;
        foreach (ItemData itemData in datas)
        {
            totalCount += itemData.count;
        }

        // The leftover quantity is spread evenly, with the remainder going to the first kept
        // entry: 13 left over across 2 kept entries gives 6 each plus 1 extra to the first, i.e. 7
        // and 6.
        int average = totalCount / count;
        int residue = totalCount - average * count;

        for (int i = 0; i < count; i++)
        {
            ItemData data = commpressedData[i];
            data.count += average + (i == 0 ? residue : 0);
            commpressedData[i] = data;
        }

        return commpressedData;
    }

    public MinMaxData GetMinMaxDataFromChest(int idChest, ChestPackTypes chestPackType)
    {
        MinMaxData minMaxData = new MinMaxData();

        // minCount starts far above any real count and maxCount at 0, so the first pack's
        // ApplyMinMaxData can replace both. Only packs of the requested type take part.
        minMaxData.minCount = 100000000;
        minMaxData.maxCount = 0;

        List<ChestPackRecord> chestPackRecords = DBManager.chestPackTable.GetChestPackRecords(idChest);

        foreach (ChestPackRecord chestPackRecord in chestPackRecords)
        {
            if (chestPackRecord.ChestPackType != chestPackType)
                continue;

            minMaxData = chestPackRecord.ApplyMinMaxData(minMaxData, chestPackRecord.idPack);
        }

        // Приклад, коли ItemPack мають тільки ItemNone з ItemData = 0
        if (minMaxData.minCount > minMaxData.maxCount)
        {
            // If min is still above max, no pack narrowed the range, so 0..0 is reported instead
            // of the starting values.
            minMaxData.minCount = 0;
            minMaxData.maxCount = 0;
        }
        return minMaxData;
    }

    //////////////////////////////////////////////////
    //	Methods.
    // ////////////////////////////////////////////////
    public static List<ItemData> ApplyOneListToOther(
        List<ItemData> smallItemData,
        List<ItemData> mainItemData)
    {
        // Merges smallItemData into mainItemData and returns that same list, changed in place.
        // Item entries (moneyType None) match on idItem among other item entries; currency entries
        // match on moneyType alone. A match has the quantity added, otherwise the entry is
        // appended.
        foreach (ItemData itemData in smallItemData)
        {
            if (itemData.moneyType == MoneyType.None)
            {
                int index = -1;
                for (int i = 0; i < mainItemData.Count; i++)
                {
                    if (mainItemData[i].moneyType != itemData.moneyType)
                        continue;
                    if (mainItemData[i].idItem == itemData.idItem)
                    {
                        index = i;
                        break;
                    }
                }

                if (index >= 0)
                {
                    // The element is copied out, changed and stored back, so the sum lands in the
                    // list even if ItemData is a value type.
                    ItemData data = mainItemData[index];
                    data.count += itemData.count;
                    mainItemData[index] = data;
                }
                else
                {
                    mainItemData.Add(itemData);
                }
            }
            else
            {
                int index = -1;
                for (int i = 0; i < mainItemData.Count; i++)
                {
                    if (mainItemData[i].moneyType != itemData.moneyType)
                        continue;

                    index = i;
                    break;
                }

                if (index >= 0)
                {
                    ItemData data = mainItemData[index];
                    data.count += itemData.count;
                    mainItemData[index] = data;
                }
                else
                {
                    mainItemData.Add(itemData);
                }
            }
        }

        return mainItemData;
    }
}
