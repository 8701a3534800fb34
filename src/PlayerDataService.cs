using System.Collections.Generic;
using SeltaRia.Core;

/// <summary>
/// The player's profile over the user tables: balances, level, rank, equipped weapons, and the
/// menu state of this run (tabs, chest rewards being shown, new weapons). playerDataBinding fires
/// after every change of the user tables.
/// </summary>
public class PlayerDataService : Service, IPlayerDataService
{
    private const int DefaultIdLevel = 3;

    private List<ItemData> _boxOpenRewardList = new List<ItemData>();
    private List<int> _boxOpenNewTanksList = new List<int>();
    private readonly List<int> _newWeaponList = new List<int>();

    public event PlayerDataHandler playerDataBinding;

    public override void initialize(INotificationDispatcher notificationDispatcher)
    {
        base.initialize(notificationDispatcher);

        UserDBManager.UserDataChanged += OnUserDataChanged;
        UserDBManager.WeaponUnlocked += OnWeaponUnlocked;
        UserDBManager.PlayerLevelRaised += OnPlayerLevelRaised;
    }

    private void OnDestroy()
    {
        UserDBManager.UserDataChanged -= OnUserDataChanged;
        UserDBManager.WeaponUnlocked -= OnWeaponUnlocked;
        UserDBManager.PlayerLevelRaised -= OnPlayerLevelRaised;
    }

    private UserRecord User => UserDBManager.user.Current;

    //////////////////////////////////////////////////
    //	Profile.
    // ////////////////////////////////////////////////

    public string PlayerName
    {
        get => User.playerName;
        set
        {
            User.playerName = value ?? string.Empty;
            UserDBManager.Save();
        }
    }

    public int PlayerLevel => UserDBManager.user.GetPlayerLevel();
    public int PlayerExp => User.playerExp;
    public int Coins => User.coins;
    public int Gems => User.gems;
    public int SkillPoints => User.skillPoints;
    public int Raiting => User.playerRaiting.GetValue();
    public int Rank => User.playerRank.GetValue();

    /// <summary>
    /// The rank before the last match; 0 when there is nothing to compare.
    /// </summary>
    public int OldRank { get; set; }

    /// <summary>
    /// Set when a weapon upgrade raised the player level, until the level-up screen is shown.
    /// </summary>
    public bool IsNewLevel { get; set; }

    /// <summary>
    /// The scene id of the chosen level (3..6).
    /// </summary>
    public int SelectedIdLevel
    {
        get => User.selectedIdLevel > 0 ? User.selectedIdLevel : DefaultIdLevel;
        set
        {
            User.selectedIdLevel = value;
            UserDBManager.Save();
        }
    }

    public void UpdatePlayerData()
    {
        playerDataBinding?.Invoke();
    }

    //////////////////////////////////////////////////
    //	Money.
    // ////////////////////////////////////////////////

    public void AddCoins(int value)
    {
        AddResource(MoneyType.Coins, value);
    }

    public void AddGems(int value)
    {
        AddResource(MoneyType.Gems, value);
    }

    public void AddResource(MoneyType type, int count)
    {
        UserDBManager.user.AddMoney(type, count);
    }

    public bool IsEnoughCoins(int coins)
    {
        return User.coins >= coins;
    }

    public bool IsEnoughGems(int gems)
    {
        return User.gems >= gems;
    }

    public bool IsEnoughSkillPoints(int skillPoints)
    {
        return User.skillPoints >= skillPoints;
    }

    //////////////////////////////////////////////////
    //	Weapons and items.
    // ////////////////////////////////////////////////

    /// <summary>
    /// Weapon upgrade id per weapon slot (0 = empty); the stored list itself.
    /// </summary>
    public List<int> WeaponList => User.weaponSlots;

    /// <summary>
    /// The weapon in each slot, null for an empty slot.
    /// </summary>
    public List<WeaponRecord> TankRecordsDataList
    {
        get
        {
            List<WeaponRecord> weaponRecords = new List<WeaponRecord>();

            foreach (int idWeaponUpgrade in WeaponList)
            {
                WeaponUpgradeRecord upgradeRecord = DBManager.weaponUpgradeTable.GetRecordById<WeaponUpgradeRecord>(idWeaponUpgrade);
                weaponRecords.Add(upgradeRecord != null ? upgradeRecord.weaponRecord : null);
            }

            return weaponRecords;
        }
    }

    /// <summary>
    /// Weapon upgrade picked with Use in the weapon info, waiting for a slot tap; 0 or -1 for none.
    /// </summary>
    public int IdWeaponUpgradeToUse { get; set; }

    public void SetPlayerWeaponToSlot(int idWeaponUpgrade, int slot)
    {
        while (WeaponList.Count <= slot)
            WeaponList.Add(0);

        WeaponList[slot] = idWeaponUpgrade;
        UserDBManager.Save();
    }

    public void AddItemToInventory(int itemId, int count = 1)
    {
        UserDBManager.userInventory.AddItem(itemId, count);
    }

    /// <summary>
    /// Brings the weapon slots up to date (current upgrades, empty slots filled with owned weapons)
    /// and rolls offers into weapon shop slots a new rank has opened.
    /// </summary>
    public void CheckNewSlots()
    {
        UserDBManager.user.UpdateWeaponSlots();
        UserDBManager.userTankShopSlotTable.FillOpenedSlots(UserDBManager.GameSettings);
    }

    /// <summary>
    /// Weapons that became owned during this run and were not looked at yet.
    /// </summary>
    public List<int> NewWeaponList => _newWeaponList;

    /// <summary>
    /// The rewards of the chest being opened, shown one by one.
    /// </summary>
    public List<ItemData> BoxOpenRewardList
    {
        get => _boxOpenRewardList;
        set => _boxOpenRewardList = value ?? new List<ItemData>();
    }

    /// <summary>
    /// Weapons the chest being opened unlocked.
    /// </summary>
    public List<int> BoxOpenNewTanksList
    {
        get => _boxOpenNewTanksList;
        set => _boxOpenNewTanksList = value ?? new List<int>();
    }

    //////////////////////////////////////////////////
    //	Menus.
    // ////////////////////////////////////////////////

    public ShopTab ShopTab { get; set; }
    private MainMenuTab _mainMenuTab;

    /// <summary>
    /// Setting it redraws what shows player data: MainMenu sets it once the lobby's panels are up.
    /// </summary>
    public MainMenuTab MainMenuTab
    {
        get => _mainMenuTab;
        set
        {
            _mainMenuTab = value;
            playerDataBinding?.Invoke();
        }
    }

    //////////////////////////////////////////////////
    //	User table events.
    // ////////////////////////////////////////////////

    private void OnUserDataChanged()
    {
        playerDataBinding?.Invoke();
    }

    private void OnWeaponUnlocked(int idWeapon)
    {
        if (!_newWeaponList.Contains(idWeapon))
            _newWeaponList.Add(idWeapon);

        if (!_boxOpenNewTanksList.Contains(idWeapon))
            _boxOpenNewTanksList.Add(idWeapon);
    }

    private void OnPlayerLevelRaised()
    {
        IsNewLevel = true;
    }
}
