/*
 * Answers questions about weapons, upgrades and items by passing them to the static DBManager
 * tables, and questions about owned cards and items to UserDBManager.userInventory. Lookups by
 * upgrade id start from GetWeaponUpgradeRecordById, and a missing record turns into a null or 0
 * result rather than an exception.
 */
using System.Collections.Generic;
using SeltaRia.Core;

/// <summary>
/// Read access to the weapon, upgrade and item tables, combined with what the player owns.
/// </summary>
public class DBDataService : Service, IDBDataService
{
    public List<WeaponRecord> GetTankList()
    {
        // The records go into a new list, so callers can add to or remove from it without changing
        // the weapon table's own record list.
        List<WeaponRecord> weaponRecords = new List<WeaponRecord>();

        foreach (WeaponRecord record in DBManager.weaponTable.Records)
        {
            weaponRecords.Add(record);
        }

        return weaponRecords;
    }

    public int GetWeaponsCount()
    {
        return DBManager.weaponTable.Count;
    }

    public WeaponUpgradeRecord GetCurrentWeaponUpgradeByWeaponId(int idWeapon)
    {
        return DBManager.weaponUpgradeTable.GetCurrentWeaponUpgradeRecord(idWeapon);
    }

    public WeaponUpgradeRecord GetNextWeaponUpgradeByWeaponId(int idWeapon)
    {
        return DBManager.weaponUpgradeTable.GetNextWeaponUpgradeRecord(idWeapon);
    }

    public WeaponUpgradeRecord GetPrevWeaponUpgradeByWeaponId(int idWeapon)
    {
        return DBManager.weaponUpgradeTable.GetPrevWeaponUpgradeRecord(idWeapon);
    }

    /// <summary>
    /// The upgrade one level above the given upgrade of the same weapon; null at the top level.
    /// </summary>
    public WeaponUpgradeRecord GetNextWeaponUpgradeByUpgradeId(int idWeaponUpgrade)
    {
        WeaponUpgradeRecord upgradeRecord = GetWeaponUpgradeRecordById(idWeaponUpgrade);

        if (upgradeRecord == null)
            return null;

        // Linear scan for the same weapon at exactly one level higher. For example, an upgrade at
        // level 2 of weapon 5 returns weapon 5's level 3 record. A gap in the levels, or a weapon
        // at its top level, gives null.
        foreach (WeaponUpgradeRecord record in DBManager.weaponUpgradeTable.Records)
        {
            if (record.idWeapon == upgradeRecord.idWeapon && record.upgradeLevel == upgradeRecord.upgradeLevel + 1)
                return record;
        }

        return null;
    }

    public WeaponUpgradeRecord GetWeaponUpgradeRecordById(int idWeaponUpgrade)
    {
        return DBManager.weaponUpgradeTable.GetRecordById<WeaponUpgradeRecord>(idWeaponUpgrade);
    }

    public WeaponUpgradeRecord GetWeaponUpgradeRecordByUpgradeId(int idWeaponUpgrade)
    {
        // Gives the same result as GetWeaponUpgradeRecordById.
        return GetWeaponUpgradeRecordById(idWeaponUpgrade);
    }

    public WeaponRecord GetWeaponRecordByUpgradeId(int idWeaponUpgrade)
    {
        WeaponUpgradeRecord upgradeRecord = GetWeaponUpgradeRecordById(idWeaponUpgrade);

        // An unknown upgrade id gives null here, and the card count and other callers then fall
        // back to their defaults.
        return upgradeRecord != null ? DBManager.weaponTable.GetRecordById<WeaponRecord>(upgradeRecord.idWeapon) : null;
    }

    public bool IsWeaponUpgradeInInventoryByItemId(int idItemWeaponUpgrade)
    {
        return UserDBManager.userInventory.HasItem(idItemWeaponUpgrade);
    }

    /// <summary>
    /// Cards needed to buy the item (a weapon upgrade); 0 for an unknown item.
    /// </summary>
    public int GetUpgradeCardCostByIdItem(int idItem)
    {
        ItemRecord itemRecord = GetItemRecordByItemId(idItem);

        return itemRecord != null ? itemRecord.cardCost.GetValue() : 0;
    }

    /// <summary>
    /// Cards the player holds of the weapon the upgrade belongs to.
    /// </summary>
    public int GetCardsCountByUpgradeId(int idWeaponUpgrade)
    {
        WeaponRecord weaponRecord = GetWeaponRecordByUpgradeId(idWeaponUpgrade);

        // Counts the weapon's own item (weaponRecord.idItem), not the upgrade's item. An unknown
        // upgrade or weapon gives 0.
        return weaponRecord != null ? UserDBManager.userInventory.GetItemCount(weaponRecord.idItem) : 0;
    }

    public ItemRarity GetItemRarityByItemId(int idItem)
    {
        ItemRecord itemRecord = GetItemRecordByItemId(idItem);

        // An unknown item is reported as Common rather than failing.
        return itemRecord != null ? itemRecord.ItemRarity : ItemRarity.Common;
    }

    public ItemRecord GetItemRecordByItemId(int idItem)
    {
        return DBManager.itemTable.GetRecordById<ItemRecord>(idItem);
    }

    public bool AddItemToInventoryAndCheckIsNew(int idItem, int count)
    {
        // The boolean is AddItem's own result, passed through unchanged.
        return UserDBManager.userInventory.AddItem(idItem, count);
    }
}
