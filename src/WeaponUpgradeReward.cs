/*
 * Expands each reward asset into one reward row per rarity and finds the row for a given rarity
 * and upgrade level. The constructor sorts rows by id, so when two rows share a rarity and level,
 * GetRecordByType returns the one with the lower id.
 */
using UnityEngine;

public class WeaponUpgradeRewardTable : DBTable
{
    public WeaponUpgradeRewardTable() : base(DBManager.database, "WeaponUpgradeReward", typeof(WeaponUpgradeRewardRecord), false, false)
    {
        _records.Sort((item1, item2) => item1.id.CompareTo(item2.id));
    }

    protected override void LoadTestData()
    {
        var rewards = Resources.LoadAll<WeaponUpgradeRewardSetting>("Settings/DB/WeaponUpgradeRewards");
        // Ids run from 1 across all assets and rarities, in asset load order.
        int id = 0;
        foreach (var reward in rewards)
        {
            // A rarity gets a row only when it adds experience or skill points. For example, an
            // asset at upgradeLevel 2 with Common exp 10, Rare skill points 3 and all else 0
            // yields two rows, Common then Rare, with consecutive ids.
            if (reward.addExpOnCommon > 0 || reward.addSkillPointsOnCommon > 0)
            {
                var record = MakeRecord() as WeaponUpgradeRewardRecord;
                id++;
                record.id = id;
                record.itemRarity = (int)ItemRarity.Common;
                record.addExp = reward.addExpOnCommon;
                record.addSkillPoints = reward.addSkillPointsOnCommon;
                record.upgradeLevel = reward.upgradeLevel;
                AddRecord(record);
            }

            // Uncommon, Rare and Epic follow the same rule, and each takes the next id.
            if (reward.addExpOnUnCommon > 0 || reward.addSkillPointsOnUnCommon > 0)
            {
                var record = MakeRecord() as WeaponUpgradeRewardRecord;
                id++;
                record.id = id;
                record.itemRarity = (int)ItemRarity.Uncommon;
                record.addExp = reward.addExpOnUnCommon;
                record.addSkillPoints = reward.addSkillPointsOnUnCommon;
                record.upgradeLevel = reward.upgradeLevel;
                AddRecord(record);
            }

            if (reward.addExpOnRare > 0 || reward.addSkillPointsOnRare > 0)
            {
                var record = MakeRecord() as WeaponUpgradeRewardRecord;
                id++;
                record.id = id;
                record.itemRarity = (int)ItemRarity.Rare;
                record.addExp = reward.addExpOnRare;
                record.addSkillPoints = reward.addSkillPointsOnRare;
                record.upgradeLevel = reward.upgradeLevel;
                AddRecord(record);
            }

            if (reward.addExpOnEpic > 0 || reward.addSkillPointsOnEpic > 0)
            {
                var record = MakeRecord() as WeaponUpgradeRewardRecord;
                id++;
                record.id = id;
                record.itemRarity = (int)ItemRarity.Epic;
                record.addExp = reward.addExpOnEpic;
                record.addSkillPoints = reward.addSkillPointsOnEpic;
                record.upgradeLevel = reward.upgradeLevel;
                AddRecord(record);
            }
        }        
    }

    /// <summary>
    /// Linear scan that returns null when no row matches, including rarities whose experience and
    /// skill points were both zero.
    /// </summary>
    public WeaponUpgradeRewardRecord GetRecordByType(ItemRarity itemRarity, int upgradeLevel)
    {
        foreach (WeaponUpgradeRewardRecord record in _records)
        {
            if (record.itemRarity == (int)itemRarity && record.upgradeLevel == upgradeLevel)
            {
                return record;
            }
        }
        return null;
    }
}

public class WeaponUpgradeRewardRecord : DBRecord
{
    /// <summary>
    /// Compared against the ItemRarity enum cast to int in GetRecordByType.
    /// </summary>
    [DBField("itemRarity", 0, false, "", true)]
    public int itemRarity = 0; // ItemRarity
    [DBField("upgradeLevel", 0, false, "", true)]
    public int upgradeLevel = 0; // for weaponUpgradeSettings: upgradeLevel
    [DBField("addExp", 0, false, "", true)]
    public int addExp = 0; // addExp to player
    [DBField("addSkillPoints", 0, false, "", true)]
    public int addSkillPoints = 0; // addSkillPoints to player

    public WeaponUpgradeRewardRecord(DBTable parentTable) : base(parentTable) { }
}
