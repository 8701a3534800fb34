/*
 * Lookups of weapon, upgrade and item records by id, plus one member that adds to the inventory.
 */
using System.Collections.Generic;
using SeltaRia.Core;

public interface IDBDataService : IService
{
    List<WeaponRecord> GetTankList();

    /// <summary>
    /// These three take a weapon id, while the next-by-upgrade and by-id lookups below take an
    /// upgrade id instead.
    /// </summary>
    WeaponUpgradeRecord GetCurrentWeaponUpgradeByWeaponId(int idWeapon);
    WeaponUpgradeRecord GetNextWeaponUpgradeByWeaponId(int idWeapon);
    WeaponUpgradeRecord GetPrevWeaponUpgradeByWeaponId(int idWeapon);

    WeaponUpgradeRecord GetNextWeaponUpgradeByUpgradeId(int idWeaponUpgrade);

    WeaponUpgradeRecord GetWeaponUpgradeRecordById(int idWeaponUpgrade);
    WeaponRecord GetWeaponRecordByUpgradeId(int idWeaponUpgrade);

    WeaponUpgradeRecord GetWeaponUpgradeRecordByUpgradeId(int idWeaponUpgrade);

    bool IsWeaponUpgradeInInventoryByItemId(int idItemWeaponUpgrade);

    int GetUpgradeCardCostByIdItem(int idItem);
    int GetCardsCountByUpgradeId(int idWeaponUpgrade);
    /// <summary>
    /// Rarity and record lookups take an item id, which is a separate key from weapon and upgrade
    /// ids.
    /// </summary>
    ItemRarity GetItemRarityByItemId(int idItem);
    ItemRecord GetItemRecordByItemId(int idItem);
    int GetWeaponsCount();

    bool AddItemToInventoryAndCheckIsNew(int idItem, int count);
}
