using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Which chests drop at which player rank (a win gives one of the rank's own chests); ids follow
/// the load order from 1. The weapon cards of those chests also make the weapon shop's offers.
/// </summary>
public class ChestPlayerRankTable : DBTable
{
    public ChestPlayerRankTable() : base(DBManager.database, "ChestPlayerRank", typeof(ChestPlayerRankRecord), false, false)
    {
    }

    protected override void LoadTestData()
    {
        ChestPlayerRankSetting[] settings = Resources.LoadAll<ChestPlayerRankSetting>("Settings/DB/ChestPlayerRanks");
        int id = 0;

        foreach (ChestPlayerRankSetting setting in settings)
        {
            ChestPlayerRankRecord record = MakeRecord() as ChestPlayerRankRecord;

            if (record == null)
                continue;

            id++;
            record.id = id;
            record.idChest = setting.chestSetting.id;
            record.idPlayerRank = setting.playerRankSetting.id;

            AddRecord(record);
        }
    }

    /// <summary>
    /// Chests listed for exactly this rank, each once.
    /// </summary>
    public List<int> GetChestsByPlayerRank(int playerRank)
    {
        List<int> chestIds = new List<int>();

        foreach (ChestPlayerRankRecord record in _records)
        {
            if (record.idPlayerRank == playerRank && !chestIds.Contains(record.idChest))
                chestIds.Add(record.idChest);
        }

        return chestIds;
    }

    /// <summary>
    /// Weapon cards the chests of this rank drop that no chest of a lower rank drops.
    /// </summary>
    public List<int> GetNewTankCardsOnPlayerRank(int playerRank)
    {
        List<int> tankCardIds = GetTankCardsOnPlayerRank(playerRank);

        for (int i = 1; i < playerRank; i++)
        {
            foreach (int id in GetTankCardsOnPlayerRank(i))
            {
                tankCardIds.Remove(id);
            }
        }

        return tankCardIds;
    }

    /// <summary>
    /// Rolls one weapon shop offer: a card the player's chests (this rank and below) can drop, of
    /// the slot's rarity or else the nearest rarity there is, not in excludedTanks unless nothing
    /// else is left; count and price follow the slot. The card is added to excludedTanks. No card
    /// at all gives idItem 0.
    /// </summary>
    public ShopSlotItem GetRandomShopSlotItem(ShopTankGenerationSetting generationSetting, ShopTankSlotSetting slotSetting,
        int playerRank, List<int> excludedTanks)
    {
        ShopSlotItem slotItem = new ShopSlotItem();
        List<int> tankCardIds = new List<int>();

        for (int rank = 1; rank <= playerRank; rank++)
        {
            foreach (int id in GetTankCardsOnPlayerRank(rank))
            {
                if (!tankCardIds.Contains(id))
                    tankCardIds.Add(id);
            }
        }

        List<int> candidates = GetNearestRarityCards(tankCardIds, slotSetting.rarity, excludedTanks);

        if (candidates.Count == 0)
            candidates = GetNearestRarityCards(tankCardIds, slotSetting.rarity, new List<int>());

        if (candidates.Count == 0)
            return slotItem;

        slotItem.idItem = candidates[URandom.core.Range(0, candidates.Count)];
        slotItem.count = URandom.core.Range(slotSetting.minCount, slotSetting.maxCount + 1);
        slotItem.moneyType = slotSetting.moneyType;

        ItemRecord itemRecord = DBManager.itemTable.GetRecordById<ItemRecord>(slotItem.idItem);
        slotItem.totalPrice = generationSetting.GetPrice(itemRecord.ItemRarity, slotSetting.moneyType, slotItem.count);

        excludedTanks.Add(slotItem.idItem);

        return slotItem;
    }

    /// <summary>
    /// The cards of the wanted rarity, or else of the closest rarity, lower first.
    /// </summary>
    private static List<int> GetNearestRarityCards(List<int> tankCardIds, ItemRarity rarity, List<int> excludedTanks)
    {
        List<int> cards = new List<int>();

        for (int distance = 0; distance < (int)ItemRarity.ItemRarityCount && cards.Count == 0; distance++)
        {
            foreach (int wantedRarity in new[] { (int)rarity - distance, (int)rarity + distance })
            {
                foreach (int id in tankCardIds)
                {
                    ItemRecord itemRecord = DBManager.itemTable.GetRecordById<ItemRecord>(id);

                    if (itemRecord != null && itemRecord.rarity == wantedRarity && !excludedTanks.Contains(id) && !cards.Contains(id))
                        cards.Add(id);
                }

                if (cards.Count > 0)
                    break;
            }
        }

        return cards;
    }

    /// <summary>
    /// Weapon cards across the chests of this rank, each once.
    /// </summary>
    private List<int> GetTankCardsOnPlayerRank(int playerRank)
    {
        List<int> tankCardIds = new List<int>();

        foreach (int idChest in GetChestsByPlayerRank(playerRank))
        {
            foreach (int cardId in DBManager.chestTable.GetRecordById<ChestRecord>(idChest).GetTankCards())
            {
                if (!tankCardIds.Contains(cardId))
                    tankCardIds.Add(cardId);
            }
        }

        return tankCardIds;
    }
}
