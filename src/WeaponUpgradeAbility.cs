/*
 * Links weapon upgrades to abilities, with one row per ability listed on an upgrade, and attaches
 * each row's ActiveAbilitySettings asset. LoadTestData reads DBManager.weaponUpgradeTable and
 * DBManager.abilityTable, so both tables must be loaded first.
 */
using UnityEngine;

public class WeaponUpgradeAbilityTable : DBTable
{
    public WeaponUpgradeAbilityTable() : base(DBManager.database, "WeaponUpgradeAbility", typeof(WeaponUpgradeAbilityRecord), false, false)
    {
        var abilitySettings = Resources.LoadAll<ActiveAbilitySettings>("Settings/Game/Abilities");

        foreach (WeaponUpgradeAbilityRecord record in _records)
        {           
            foreach (var ass in abilitySettings)
            {
                // Assigns the first ability asset whose type matches the row's ability record; if
                // no asset matches, the field stays null.
                if (((AbilityRecord)DBManager.abilityTable.GetRecordById(record.idAbility)).AbilityType == ass.abilityType)
                {
                    record.activeAbilitySettings = ass;
                    break;
                }
            }                
        }
    }

    protected override void LoadTestData()
    {
        int id = 0;
        // Row ids run from 1 across all upgrades, in the index order of the weapon upgrade table;
        // upgrades without an ability array add no rows.
        for (int i = 0; i < DBManager.weaponUpgradeTable.Count; i++)
        {
            var wur = DBManager.weaponUpgradeTable.GetRecordByIndex(i) as WeaponUpgradeRecord;
            if (wur.activeAbilitySettings == null)
            {
                continue;
            }
            foreach (var ass in wur.activeAbilitySettings)
            {
                WeaponUpgradeAbilityRecord weaponUpgradeAbilityRec = MakeRecord() as WeaponUpgradeAbilityRecord;
                if (weaponUpgradeAbilityRec == null)
                {
                    continue;
                }

                id++;
                weaponUpgradeAbilityRec.id = id;
                weaponUpgradeAbilityRec.idWeaponUpgrade = wur.id;
                // The ability id comes from the ability record of the asset's type, not from the
                // asset itself.
                weaponUpgradeAbilityRec.idAbility = DBManager.abilityTable.GetRecordByType(ass.abilityType).id;
                AddRecord(weaponUpgradeAbilityRec);
            }
        }
    }
}

public class WeaponUpgradeAbilityRecord : DBRecord
{
    public ActiveAbilitySettings activeAbilitySettings;
    [DBField("idAbility", 0, false, "", true)]
    public int idAbility;
    [DBField("idWeaponUpgrade", 0, false, "", true)]
    public int idWeaponUpgrade;

    public WeaponUpgradeAbilityRecord(DBTable parentTable) : base(parentTable) { }
}
