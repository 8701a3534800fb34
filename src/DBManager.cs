using UnityEngine;

/// <summary>
/// The static-data tables, built from the settings assets by Init in the order their constructors
/// need, followed by the user tables (UserDBManager).
/// </summary>
public static class DBManager
{
    public static DBDatabase database;

    public static ItemTable itemTable;
    public static PackTable packTable;
    public static ItemPackTable itemPackTable;
    public static ChestTable chestTable;
    public static ChestPackTable chestPackTable;
    public static ChestPlayerRankTable chestPlayerRankTable;
    public static PlayerRankTable playerRankTable;
    public static PlayerLevelTable playerLevelTable;
    public static GameArenaTable gameArenaTable;
    public static GameArenaPlayerRankTable gameArenaPlayerRankTable;
    public static WeaponTable weaponTable;
    public static WeaponUpgradeTable weaponUpgradeTable;
    public static AbilityTable abilityTable;
    public static WeaponUpgradeAbilityTable weaponUpgradeAbilityTable;
    public static WeaponUpgradeRewardTable weaponUpgradeRewardTable;
    public static SkillTreeTable skillTreeTable;
    public static SkillTable skillTable;

    /// <summary>
    /// (Re)builds every table; called once per start by the Preloader.
    /// </summary>
    public static void Init()
    {
        database = new DBDatabase();

        // Items first: weapons find their card item by code.
        itemTable = new ItemTable();
        packTable = new PackTable();
        itemPackTable = new ItemPackTable();
        chestTable = new ChestTable();
        chestPackTable = new ChestPackTable();
        chestPlayerRankTable = new ChestPlayerRankTable();
        playerRankTable = new PlayerRankTable();
        playerLevelTable = new PlayerLevelTable();
        gameArenaTable = new GameArenaTable();
        gameArenaPlayerRankTable = new GameArenaPlayerRankTable();

        // Weapons before their upgrades, which link to them.
        weaponTable = new WeaponTable();
        weaponUpgradeTable = new WeaponUpgradeTable();
        LinkWeaponUpgradeAbilities();

        // Abilities and weapon upgrades (with their abilities) before the upgrade-ability links.
        abilityTable = new AbilityTable();
        weaponUpgradeAbilityTable = new WeaponUpgradeAbilityTable();
        weaponUpgradeRewardTable = new WeaponUpgradeRewardTable();

        skillTreeTable = new SkillTreeTable();
        skillTable = new SkillTable();

        UserDBManager.Init();
    }

    /// <summary>
    /// WeaponUpgradeTable does not copy the abilities of a weapon setting; they are set here on the
    /// record of the same id.
    /// </summary>
    private static void LinkWeaponUpgradeAbilities()
    {
        foreach (WeaponSetting weaponSetting in Resources.LoadAll<WeaponSetting>("Settings/Game/Weapons"))
        {
            WeaponUpgradeRecord record = weaponUpgradeTable.GetRecordById<WeaponUpgradeRecord>(weaponSetting.id);

            if (record != null && weaponSetting.activeAbilitySettings != null && weaponSetting.activeAbilitySettings.Length > 0)
                record.activeAbilitySettings = weaponSetting.activeAbilitySettings;
        }
    }
}
