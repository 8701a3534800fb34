/*
 * Builds one weapon row per base weapon asset and finds weapons by name or by item id.
 * LoadTestData uses DBManager.itemTable to map each weapon prefab to its weapon card item, so the
 * item table must be loaded before this one.
 */
using UnityEngine;

public class WeaponTable : DBTable
{
    public WeaponTable() : base(DBManager.database, "Weapon", typeof(WeaponRecord), false, false)
    {
    }

    protected override void LoadTestData()
    {
        WeaponSetting[] weaponSettings = Resources.LoadAll<WeaponSetting>("Settings/Game/Weapons");

        foreach (WeaponSetting weaponSetting in weaponSettings)
        {
            if (weaponSetting.item == null)
            {
                continue;
            }
            // Only assets with upgradeLevel 0 or below become weapons; assets with higher levels
            // are skipped here.
            if (weaponSetting.upgradeLevel > 0)
            {
                continue;
            }

            var weaponRecord = MakeRecord() as WeaponRecord;
            if (weaponRecord == null)
            {
                continue;
            }
            weaponRecord.id = weaponSetting.id;
            weaponRecord.idItem = DBManager.itemTable.GetRecordByCodeType(weaponSetting.weaponPrefab, ItemType.WeaponCard).id;
            weaponRecord.weaponName = weaponSetting.weaponName;
            weaponRecord.WeaponType = weaponSetting.weaponType;

            AddRecord(weaponRecord);
        }
    }

    public WeaponRecord GetRecordByWeaponName(string tankName)
    {
        // Linear scan that returns the first record with this weapon name, or null.
        foreach (WeaponRecord record in _records)
        {
            if (record.weaponName == tankName)
            {
                return record;
            }
        }
        return null;
    }

    /// <summary>
    /// Returns the first weapon whose card item id matches, or null.
    /// </summary>
    public WeaponRecord GetRecordByItemId(int idItem)
    {
        foreach (WeaponRecord record in _records)
        {
            if (record.idItem == idItem)
            {
                return record;
            }
        }
        return null;
    }
}

public class WeaponRecord : DBRecord
{
    [DBField("idItem", 0, false, "", true)]
    public int idItem;
    [DBField("weaponName", 0, false, "", true)]
    public string weaponName;
    [DBField("weaponType", 0, false, "", true)]
    public int weaponType = 0;  //GunType

    public WeaponRecord(DBTable parentTable) : base(parentTable) { }
    
    /// <summary>
    /// Typed view of the stored int; the setter writes back the int that the database field holds.
    /// </summary>
    public GunType WeaponType
    {
        get
        {
            return (GunType)weaponType;
        }
        set
        {
            weaponType = (int)value;
        }
    }
}
