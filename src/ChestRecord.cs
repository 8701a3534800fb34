using System.Collections.Generic;

/// <summary>
/// A chest: its item (price), name, drop weight, opening time in seconds, sprite name under
/// Resources/Chests and per-rarity caps on different cards (maxDifferentCards is indexed by
/// ItemRarity and filled by the ChestTable constructor).
/// </summary>
public class ChestRecord : DBRecord
{
    [DBField("idItem")] public int idItem;
    [DBField("name")] public string name;
    [DBField("weight")] public int weight;
    [DBField("timeToOpen")] public float timeToOpen;
    [DBField("prefabName")] public string prefabName;
    [DBField("maxCommonDifferentCards")] public int maxCommonDifferentCards;
    [DBField("maxRareDifferentCards")] public int maxRareDifferentCards;
    [DBField("maxEpicDifferentCards")] public int maxEpicDifferentCards;

    public int[] maxDifferentCards = new int[0];

    public ChestRecord(DBTable parentTable) : base(parentTable)
    {
    }

    /// <summary>
    /// Weapon card item ids any pack of this chest can drop, each once, in pack order.
    /// </summary>
    public List<int> GetTankCards()
    {
        List<int> tankCards = new List<int>();

        foreach (ChestPackRecord chestPackRecord in DBManager.chestPackTable.GetChestPackRecords(id))
        {
            foreach (ItemData itemData in DBManager.packTable.GetAllItemData(chestPackRecord.idPack))
            {
                if (itemData.idItem <= 0 || tankCards.Contains(itemData.idItem))
                    continue;

                ItemRecord itemRecord = DBManager.itemTable.GetRecordById<ItemRecord>(itemData.idItem);

                if (itemRecord != null && itemRecord.ItemType == ItemType.WeaponCard)
                    tankCards.Add(itemData.idItem);
            }
        }

        return tankCards;
    }
}
