using System.Collections.Generic;
using SeltaRia.Game;

/// <summary>
/// How many of one item the player holds; the id is the item id. Owning a weapon upgrade is
/// holding its item, a weapon's cards are its card item, a skill's level is its item's count.
/// </summary>
public class UserInventoryRecord : DBRecord
{
    [DBField("count")] public int count;

    public UserInventoryRecord(DBTable parentTable) : base(parentTable)
    {
    }
}

/// <summary>
/// The player's items.
/// </summary>
public class UserInventoryTable : DBTable
{
    public UserInventoryTable() : base(DBManager.database, "UserInventory", typeof(UserInventoryRecord), false, false)
    {
    }

    protected override void LoadTestData()
    {
        LoadSavedRows();

        if (UserDBManager.HasSavedData)
            return;

        // First profile: the starting weapons and items.
        GameSettings gameSettings = UserDBManager.GameSettings;

        if (gameSettings.startWeapons != null)
        {
            foreach (WeaponSetting weaponSetting in gameSettings.startWeapons)
            {
                if (weaponSetting != null && weaponSetting.item != null)
                    ChangeItemCount(weaponSetting.item.id, 1);
            }
        }

        if (gameSettings.startItems != null)
        {
            foreach (GameSettings.StartItem startItem in gameSettings.startItems)
            {
                if (startItem.item != null)
                    ChangeItemCount(startItem.item.id, startItem.count);
            }
        }
    }

    public bool HasItem(int idItem)
    {
        return GetItemCount(idItem) > 0;
    }

    public int GetItemCount(int idItem)
    {
        UserInventoryRecord record = GetRecordById<UserInventoryRecord>(idItem);

        return record != null ? record.count : 0;
    }

    /// <summary>
    /// Changes the count without saving; a count that reaches 0 removes the row.
    /// </summary>
    public void ChangeItemCount(int idItem, int delta)
    {
        UserInventoryRecord record = GetRecordById<UserInventoryRecord>(idItem);

        if (record == null)
        {
            if (delta <= 0)
                return;

            record = MakeRecord() as UserInventoryRecord;
            record.id = idItem;
            AddRecord(record);
        }

        record.count += delta;

        if (record.count <= 0)
            _records.Remove(record);
    }

    /// <summary>
    /// Adds items and saves. Cards of a weapon not owned yet unlock it as soon as they reach the
    /// card cost of its first level, which they pay; true then, and the weapon is announced through
    /// UserDBManager.WeaponUnlocked.
    /// </summary>
    public bool AddItem(int idItem, int count)
    {
        ChangeItemCount(idItem, count);

        int unlockedWeapon = 0;
        WeaponRecord weaponRecord = DBManager.weaponTable.GetRecordByItemId(idItem);

        if (weaponRecord != null)
        {
            WeaponUpgradeRecord firstUpgrade = DBManager.weaponUpgradeTable.GetCurrentWeaponUpgradeRecord(weaponRecord.id);

            if (firstUpgrade != null && !HasItem(firstUpgrade.idItem))
            {
                int cardCost = DBManager.itemTable.GetRecordById<ItemRecord>(firstUpgrade.idItem).cardCost.GetValue();

                if (GetItemCount(idItem) >= cardCost)
                {
                    ChangeItemCount(idItem, -cardCost);
                    ChangeItemCount(firstUpgrade.idItem, 1);
                    unlockedWeapon = weaponRecord.id;
                }
            }
        }

        UserDBManager.Save();

        if (unlockedWeapon != 0)
            UserDBManager.RaiseWeaponUnlocked(unlockedWeapon);

        return unlockedWeapon != 0;
    }

    /// <summary>
    /// Levels of every learned skill item.
    /// </summary>
    public int GetSkillCount()
    {
        int count = 0;

        foreach (SkillTreeRecord record in DBManager.skillTreeTable.Records)
        {
            count += GetItemCount(record.idItem);
        }

        return count;
    }

    /// <summary>
    /// Levels learned in the skills of one block.
    /// </summary>
    public int GetBlockSkillCount(SkillBlockTypes blockType)
    {
        int count = 0;

        foreach (SkillTreeRecord record in DBManager.skillTreeTable.Records)
        {
            if (record.idSkillBlockType == (int)blockType)
                count += GetItemCount(record.idItem);
        }

        return count;
    }

    /// <summary>
    /// Every learned skill tree with its level.
    /// </summary>
    public SkillTreeParam[] GetActiveSkillTrees()
    {
        List<SkillTreeParam> skillTrees = new List<SkillTreeParam>();

        foreach (SkillTreeRecord record in DBManager.skillTreeTable.Records)
        {
            int level = GetItemCount(record.idItem);

            if (level > 0)
                skillTrees.Add(new SkillTreeParam(record.id, level));
        }

        return skillTrees.ToArray();
    }

    /// <summary>
    /// The effects of every skill of the given trees at the trees' levels.
    /// </summary>
    public SkillParam[] GetActiveSkills(SkillTreeParam[] skillTrees)
    {
        List<SkillParam> skills = new List<SkillParam>();

        foreach (SkillTreeParam skillTree in skillTrees)
        {
            foreach (SkillRecord skillRecord in DBManager.skillTable.GetRecordsBySkillTree(skillTree.idSkillTree))
            {
                skills.Add(new SkillParam(skillRecord, skillTree.level));
            }
        }

        return skills.ToArray();
    }
}
