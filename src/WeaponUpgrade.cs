/*
 * Stores every weapon asset, including the base level, as an upgrade row with its combat stats,
 * and works out which upgrade of a weapon the user currently has. All upgrades of one weapon share
 * an idWeapon, which is found by matching the weapon name in DBManager.weaponTable.
 * GetAllUpgradesForWeapon collects a weapon's upgrades and sorts them by upgradeLevel.
 * GetCurrentWeaponUpgradeRecord walks that list against UserDBManager.userInventory, and the next
 * and previous lookups step one level from its result. Each call rebuilds the list, so results
 * reflect the inventory at the time of the call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class WeaponUpgradeTable : DBTable
{
    public WeaponUpgradeTable() : base(DBManager.database, "WeaponUpgrade", typeof(WeaponUpgradeRecord), false, false)
    {
        // Links each record to its WeaponRecord through idWeapon, so DBManager.weaponTable must be
        // ready when this table is constructed.
        foreach (WeaponUpgradeRecord record in _records)
        {
            record.weaponRecord = DBManager.weaponTable.GetRecordById(record.idWeapon) as WeaponRecord;
        }
    }

    protected override void LoadTestData()
    {
        WeaponSetting[] weaponSettings = Resources.LoadAll<WeaponSetting>("Settings/Game/Weapons");

        foreach (WeaponSetting weaponSetting in weaponSettings)
        {
            // Unlike WeaponTable, this method skips no asset, so an asset with upgradeLevel 0 also
            // gets an upgrade row.
            WeaponUpgradeRecord weaponUpgradeRecord = MakeRecord() as WeaponUpgradeRecord;
            if (weaponUpgradeRecord == null)
            {
                continue;
            }

            // The row id is the asset id, so for base assets it equals the WeaponTable id.
            weaponUpgradeRecord.id = weaponSetting.id;
            // Puts the upgrade under the base weapon with the same name; every asset's weaponName
            // must match a base weapon record.
            weaponUpgradeRecord.idWeapon = DBManager.weaponTable.GetRecordByWeaponName(weaponSetting.weaponName).id;
            weaponUpgradeRecord.idItem = weaponSetting.item.id;
            weaponUpgradeRecord.upgradeLevel = weaponSetting.upgradeLevel;
            weaponUpgradeRecord.weaponPrefab = weaponSetting.weaponPrefab;
            weaponUpgradeRecord.bulletPrefab = weaponSetting.bulletPrefab;
            weaponUpgradeRecord.damage = weaponSetting.damage;
            weaponUpgradeRecord.range = weaponSetting.range;
            weaponUpgradeRecord.maxCapacity = weaponSetting.maxCapacity;
            weaponUpgradeRecord.reloadTime = weaponSetting.reloadTime;
            weaponUpgradeRecord.timeBetweenShots = weaponSetting.timeBetweenShots;
            weaponUpgradeRecord.bulletSpeed = weaponSetting.bulletSpeed;
            weaponUpgradeRecord.spreadAngleMin = weaponSetting.spreadAngleMin;
            weaponUpgradeRecord.spreadAngleMax = weaponSetting.spreadAngleMax;
            weaponUpgradeRecord.spreadVerticalMul = weaponSetting.spreadVerticalMul;
            weaponUpgradeRecord.spreadAngleShootFactor = weaponSetting.spreadAngleShootFactor;
            weaponUpgradeRecord.spreadUpDuration = weaponSetting.spreadUpDuration;
            weaponUpgradeRecord.spreadDownDuration = weaponSetting.spreadDownDuration;            
            weaponUpgradeRecord.accuracyZoomSpreadFactor = weaponSetting.accuracyZoomSpreadFactor;
            weaponUpgradeRecord.bulletsPerShot = weaponSetting.bulletsPerShot;
            weaponUpgradeRecord.clipCount = weaponSetting.clipCount;
            weaponUpgradeRecord.bulletPerBurst = weaponSetting.bulletPerBurst;
            weaponUpgradeRecord.delayBeforeFire = weaponSetting.delayBeforeFire;
            weaponUpgradeRecord.recoilAmount = weaponSetting.recoilAmount;
            weaponUpgradeRecord.recoilSpeed = weaponSetting.recoilSpeed;
            weaponUpgradeRecord.headShotMul = weaponSetting.headShotMul;
            weaponUpgradeRecord.delayBeforeFireRegressSpeed = weaponSetting.delayBeforeFireRegressSpeed;
            weaponUpgradeRecord.resetDelayBeforeFireAfterShot = weaponSetting.resetDelayBeforeFireAfterShot;
            weaponUpgradeRecord.zoom = weaponSetting.zoom;

            AddRecord(weaponUpgradeRecord);
        }
    }

    public int GetRandowIdWeaponUpgrade()
    {
        // Picks a row index with URandom over 0 and the record count, then returns that row's id.
        var rnd = URandom.core.Range(0, Records.Count);
        var weaponUpgradeRecord = GetRecordByIndex(rnd) as WeaponUpgradeRecord;
        return weaponUpgradeRecord.id;
    }

    public WeaponUpgradeRecord GetRecordByWeaponPrefabName(string weaponPrefabName)
    {
        // Returns the first record whose prefab name matches, or null.
        foreach (WeaponUpgradeRecord record in _records)
        {
            if (record.weaponPrefab == weaponPrefabName)
            {
                return record;
            }
        }
        return null;
    }

    /// <summary>
    /// Get current weapon upgradeRecord for playerWeapons
    /// </summary>
    /// <param name="idWeapon"></param>
    /// <returns></returns>
    public WeaponUpgradeRecord GetCurrentWeaponUpgradeRecord(int idWeapon)
    {
        // Returns the highest level before the first level missing from the inventory. With levels
        // 0, 1 and 2: owning 0 and 1 gives 1; owning 0 and 2 gives 0, because the walk stops at
        // the first gap; owning none gives 0; owning all gives 2. A weapon with no upgrades gives
        // null.
        var list = GetAllUpgradesForWeapon(idWeapon); // ordered by upgradeLevel
        WeaponUpgradeRecord prevRecord = null;
        foreach(var upgradeRecord in list)
        {
            if (!UserDBManager.userInventory.HasItem(upgradeRecord.idItem))
            {
                // prevRecord is null only when the lowest level is missing, and in that case the
                // lowest level is returned.
                return prevRecord ?? upgradeRecord;
            }
            prevRecord = upgradeRecord;
        }
        return list.Count > 0 ? list[list.Count - 1] : null;
    }

    public WeaponUpgradeRecord GetNextWeaponUpgradeRecord(int idWeapon)
    {
        var list = GetAllUpgradesForWeapon(idWeapon); // ordered by upgradeLevel
        // The current record can be an unowned lowest level, and the next record is still the
        // level above it.
        WeaponUpgradeRecord currentRecord = GetCurrentWeaponUpgradeRecord(idWeapon);
        foreach (var upgradeRecord in list)
        {
            // An exact match on level + 1 is required, so the top level or a gap in levels gives
            // null.
            if (currentRecord.upgradeLevel + 1 == upgradeRecord.upgradeLevel)
            {
                return upgradeRecord;
            }
        }
        return null;
    }

    public WeaponUpgradeRecord GetPrevWeaponUpgradeRecord(int idWeapon)
    {
        var list = GetAllUpgradesForWeapon(idWeapon); // ordered by upgradeLevel
        WeaponUpgradeRecord currentRecord = GetCurrentWeaponUpgradeRecord(idWeapon);
        foreach (var upgradeRecord in list)
        {
            // An exact match on level - 1 is required, so the lowest level or a gap gives null.
            if (currentRecord.upgradeLevel - 1 == upgradeRecord.upgradeLevel)
            {
                return upgradeRecord;
            }
        }
        return null;
    }

    private List<WeaponUpgradeRecord> GetAllUpgradesForWeapon(int idWeapon)
    {
        List<WeaponUpgradeRecord> list = new List<WeaponUpgradeRecord>();
        // Scans all rows, then sorts the matches in ascending upgradeLevel, which the current,
        // next and previous lookups depend on.
        foreach (WeaponUpgradeRecord record in _records)
        {
            if (record.idWeapon == idWeapon)
            {
                list.Add(record);
            }
        }
        list.Sort(CompareByUpgradeLevel);
        return list;
    }

    public static int CompareByUpgradeLevel(WeaponUpgradeRecord item1, WeaponUpgradeRecord item2)
    {
        // Sorts ascending by upgradeLevel; List.Sort is unstable, so rows with equal levels may
        // come back in any order.
        return item1.upgradeLevel.CompareTo(item2.upgradeLevel);
    }

    public WeaponUpgradeRecord GetRecordByItemId(int idItem)
    {
        // Returns the first upgrade whose item id matches, or null.
        foreach (WeaponUpgradeRecord record in _records)
        {
            if (record.idItem == idItem)
            {
                return record;
            }
        }
        return null;
    }
}

public class WeaponUpgradeRecord : DBRecord
{
    [DBField("idItem", 0, false, "", true)]
    public int idItem;
    /// <summary>
    /// Sort key for the current, next and previous lookups, which step by exactly one level.
    /// </summary>
    [DBField("upgradeLevel", 0, false, "", true)]
    public int upgradeLevel;
    [DBField("idWeapon", 0, false, "", true)]
    public int idWeapon;
    [DBField("weaponPrefab", 0, false, "", true)]
    public string weaponPrefab;
    [DBField("bulletPrefab", 0, false, "", true)]
    public string bulletPrefab;
    [DBField("damage", 0, false, "", true)]
    public int damage;
    [DBField("headShotMul", 0, false, "", true)]
    public float headShotMul;
    [DBField("range", 0, false, "", true)]
    public float range;
    [DBField("maxCapacity", 0, false, "", true)]
    public int maxCapacity;
    [DBField("reloadTime", 0, false, "", true)]
    public float reloadTime;
    [DBField("timeBetweenShots", 0, false, "", true)]
    public float timeBetweenShots;
    [DBField("bulletSpeed", 0, false, "", true)]
    public float bulletSpeed;
    [DBField("spreadAngleMin", 0, false, "", true)]
    public float spreadAngleMin;
    [DBField("spreadAngleMax", 0, false, "", true)]
    public float spreadAngleMax;
    [DBField("spreadVerticalMul", 0, false, "", true)]
    public float spreadVerticalMul;
    [DBField("spreadAngleShootFactor", 0, false, "", true)]
    public float spreadAngleShootFactor;    
    [DBField("spreadUpDuration", 0, false, "", true)]
    public float spreadUpDuration;
    [DBField("spreadDownDuration", 0, false, "", true)]
    public float spreadDownDuration;    
    [DBField("accuracyZoomSpreadFactor", 0, false, "", true)]
    public float accuracyZoomSpreadFactor;
    [DBField("bulletsPerShot", 0, false, "", true)]
    public int bulletsPerShot;
    [DBField("clipCount", 0, false, "", true)]
    public int clipCount;
    [DBField("bulletPerBurst", 0, false, "", true)]
    public int bulletPerBurst;
    [DBField("delayBeforeFire", 0, false, "", true)]
    public float delayBeforeFire;
    [DBField("recoilAmount", 0, false, "", true)]
    public float recoilAmount;
    [DBField("recoilSpeed", 0, false, "", true)]
    public float recoilSpeed;
    [DBField("delayBeforeFireRegressSpeed", 0, false, "", true)]
    public float delayBeforeFireRegressSpeed;
    [DBField("resetDelayBeforeFireAfterShot", 0, false, "", true)]
    public bool resetDelayBeforeFireAfterShot;
    [DBField("zoom", 0, false, "", true)]
    public float zoom;

    /// <summary>
    /// Has no DBField attribute; WeaponUpgradeAbilityTable.LoadTestData reads this array and skips
    /// upgrades where it is null.
    /// </summary>
    public ActiveAbilitySettings[] activeAbilitySettings;

    /// <summary>
    /// Set by the table constructor from idWeapon.
    /// </summary>
    public WeaponRecord weaponRecord;

    public WeaponUpgradeRecord(DBTable parentTable) : base(parentTable) { }

    public float GetRateOfFire()
    {
        // Shots per minute over a full magazine cycle: maxCapacity shots take (maxCapacity - 1)
        // gaps plus one reload. For example, 30 rounds, gap 0.1 and reload 2.1 give 30 / (2.9 +
        // 2.1) = 6, times 60 = 360. The float denominator keeps the division from truncating.
        return maxCapacity / ((maxCapacity - 1) * timeBetweenShots + reloadTime) * 60;
    }
}
