using System;
using System.Collections.Generic;
using SeltaRia.Game;

/// <summary>
/// The player's profile (one record): name, balances, experience, rank and rating with the open
/// bet, equipped weapon upgrades, the four lobby chest slots with their opening start times, the
/// chosen level and when the weapon shop was last rolled.
/// </summary>
public class UserRecord : DBRecord
{
    [DBField("playerName")] public string playerName = string.Empty;
    [DBField("coins")] public int coins;
    [DBField("gems")] public int gems;
    [DBField("skillPoints")] public int skillPoints;
    [DBField("playerExp")] public int playerExp;
    [DBField("playerRank")] public SafeInt playerRank = new SafeInt(1);
    [DBField("playerRaiting")] public SafeInt playerRaiting;
    [DBField("hasBet")] public bool hasBet;
    [DBField("betEnemyRaiting")] public int betEnemyRaiting;
    [DBField("selectedIdLevel")] public int selectedIdLevel;
    /// <summary>
    /// Weapon upgrade id per weapon slot; 0 is an empty slot.
    /// </summary>
    [DBField("weaponSlots")] public List<int> weaponSlots = new List<int>();

    [DBField("idChestSlot0")] public int idChestSlot0;
    [DBField("idChestSlot1")] public int idChestSlot1;
    [DBField("idChestSlot2")] public int idChestSlot2;
    [DBField("idChestSlot3")] public int idChestSlot3;
    /// <summary>
    /// When the chest in the slot started opening (UTC); DateTime.MinValue while it waits.
    /// </summary>
    [DBField("idChestStartOpenTimeSlot0")] public DateTime idChestStartOpenTimeSlot0;
    [DBField("idChestStartOpenTimeSlot1")] public DateTime idChestStartOpenTimeSlot1;
    [DBField("idChestStartOpenTimeSlot2")] public DateTime idChestStartOpenTimeSlot2;
    [DBField("idChestStartOpenTimeSlot3")] public DateTime idChestStartOpenTimeSlot3;

    [DBField("shopTankSlotsGenerationDate")] public DateTime shopTankSlotsGenerationDate;

    public UserRecord(DBTable parentTable) : base(parentTable)
    {
    }
}

/// <summary>
/// The profile and what changes it: purchases, chests in the lobby slots, rating bets.
/// </summary>
public class UserTable : DBTable
{
    public const int ChestSlotCount = 4;
    public const int WeaponSlotCount = 3;

    /// <summary>
    /// Elo factor of a rating bet: an even match moves the rating by half of it.
    /// </summary>
    private const int RaitingBetFactor = 60;

    public UserTable() : base(DBManager.database, "User", typeof(UserRecord), false, false)
    {
    }

    public UserRecord Current => _records[0] as UserRecord;

    protected override void LoadTestData()
    {
        LoadSavedRows();

        if (_records.Count > 0)
            return;

        // First profile.
        GameSettings gameSettings = UserDBManager.GameSettings;
        UserRecord record = MakeRecord() as UserRecord;

        record.id = 1;
        record.coins = gameSettings.startCoins;
        record.gems = gameSettings.startGems;
        record.skillPoints = gameSettings.startSkillPoints;
        record.playerRaiting = new SafeInt(gameSettings.startRaiting);
        record.playerRank = new SafeInt(DBManager.playerRankTable.GetRankByRaiting(gameSettings.startRaiting));
        record.selectedIdLevel = gameSettings.startIdLevel;

        for (int slot = 0; slot < WeaponSlotCount; slot++)
        {
            bool hasWeapon = gameSettings.startWeapons != null && slot < gameSettings.startWeapons.Length && gameSettings.startWeapons[slot] != null;
            record.weaponSlots.Add(hasWeapon ? gameSettings.startWeapons[slot].id : 0);
        }

        AddRecord(record);

        for (int slot = 0; slot < ChestSlotCount; slot++)
        {
            bool hasChest = gameSettings.startChests != null && slot < gameSettings.startChests.Length && gameSettings.startChests[slot] != null;
            SetChestId(slot, hasChest ? gameSettings.startChests[slot].id : 0);
        }
    }

    public override void Save()
    {
        UserDBManager.Save();
    }

    //////////////////////////////////////////////////
    //	Money, experience.
    // ////////////////////////////////////////////////

    public bool HasMoney(MoneyType moneyType, int amount)
    {
        switch (moneyType)
        {
            case MoneyType.Coins:
                return Current.coins >= amount;
            case MoneyType.Gems:
                return Current.gems >= amount;
            default:
                return amount <= 0;
        }
    }

    /// <summary>
    /// Adds (or with a negative amount takes) money and saves.
    /// </summary>
    public void AddMoney(MoneyType moneyType, int amount)
    {
        ChangeMoney(moneyType, amount);
        Save();
    }

    private void ChangeMoney(MoneyType moneyType, int amount)
    {
        switch (moneyType)
        {
            case MoneyType.Coins:
                Current.coins = Math.Max(Current.coins + amount, 0);
                if (amount < 0) MetricController.instance.SpentCoins(-amount);
                break;
            case MoneyType.Gems:
                Current.gems = Math.Max(Current.gems + amount, 0);
                if (amount < 0) MetricController.instance.SpentGems(-amount);
                break;
        }
    }

    public int GetPlayerLevel()
    {
        return DBManager.playerLevelTable.GetLevelByExp(Current.playerExp);
    }

    /// <summary>
    /// Buys one of the item at its own price and currency.
    /// </summary>
    public bool BuyItem(int idItem)
    {
        ItemRecord itemRecord = DBManager.itemTable.GetRecordById<ItemRecord>(idItem);

        if (itemRecord == null)
            return false;

        return BuyItem(idItem, itemRecord.cost.GetValue(), 0, itemRecord.MoneyType, 1);
    }

    /// <summary>
    /// Pays price in moneyType and skillPoints skill points, then grants count of the item: a weapon
    /// upgrade also takes its card cost from the weapon's cards and rewards experience and skill
    /// points; a gems-to-coins exchange gives its cardCost in coins per unit; chests and arenas give
    /// nothing here (the caller opens the chest); anything else goes to the inventory. False, with
    /// nothing changed, when the balance, the cards or the item are missing, or the upgrade is
    /// already owned.
    /// </summary>
    public bool BuyItem(int idItem, int price, int skillPoints, MoneyType moneyType, int count)
    {
        ItemRecord itemRecord = DBManager.itemTable.GetRecordById<ItemRecord>(idItem);

        if (itemRecord == null || !HasMoney(moneyType, price) || Current.skillPoints < skillPoints)
            return false;

        WeaponUpgradeRecord upgradeRecord = null;
        int cardCost = 0;

        if (itemRecord.ItemType == ItemType.WeaponUpgrade)
        {
            upgradeRecord = DBManager.weaponUpgradeTable.GetRecordByItemId(idItem);
            cardCost = itemRecord.cardCost.GetValue();

            if (upgradeRecord == null || UserDBManager.userInventory.HasItem(idItem) ||
                UserDBManager.userInventory.GetItemCount(upgradeRecord.weaponRecord.idItem) < cardCost)
                return false;
        }

        ChangeMoney(moneyType, -price);
        Current.skillPoints -= skillPoints;

        switch (itemRecord.ItemType)
        {
            case ItemType.WeaponUpgrade:
                UserDBManager.userInventory.ChangeItemCount(upgradeRecord.weaponRecord.idItem, -cardCost);
                UserDBManager.userInventory.ChangeItemCount(idItem, count);
                WeaponUpgradeRewardRecord reward = DBManager.weaponUpgradeRewardTable.GetRecordByType(itemRecord.ItemRarity, upgradeRecord.upgradeLevel);
                if (reward != null)
                {
                    Current.skillPoints += reward.addSkillPoints;
                    AddExp(reward.addExp);
                }
                MetricController.instance.UpgradeWeapon(upgradeRecord.weaponRecord.weaponName, upgradeRecord.upgradeLevel);
                break;
            case ItemType.ConvertGemsToCoins:
                Current.coins += itemRecord.cardCost.GetValue() * count;
                break;
            case ItemType.Chest:
            case ItemType.GameArena:
                break;
            default:
                UserDBManager.userInventory.ChangeItemCount(idItem, count);
                break;
        }

        Save();

        return true;
    }

    private void AddExp(int exp)
    {
        int oldLevel = GetPlayerLevel();

        Current.playerExp += exp;

        if (GetPlayerLevel() > oldLevel)
            UserDBManager.RaisePlayerLevelRaised();
    }

    //////////////////////////////////////////////////
    //	Weapon slots.
    // ////////////////////////////////////////////////

    /// <summary>
    /// Keeps WeaponSlotCount slots, each holding the current upgrade of an owned weapon: a slot with
    /// an old upgrade moves to the current one, an empty or unowned slot takes an owned weapon not
    /// yet equipped. True when something changed.
    /// </summary>
    public bool UpdateWeaponSlots()
    {
        List<int> slots = Current.weaponSlots;
        bool changed = false;

        while (slots.Count < WeaponSlotCount)
        {
            slots.Add(0);
            changed = true;
        }

        List<int> equippedWeapons = new List<int>();

        for (int i = 0; i < slots.Count; i++)
        {
            WeaponUpgradeRecord record = DBManager.weaponUpgradeTable.GetRecordById<WeaponUpgradeRecord>(slots[i]);
            WeaponUpgradeRecord current = record != null ? DBManager.weaponUpgradeTable.GetCurrentWeaponUpgradeRecord(record.idWeapon) : null;

            if (current == null || !UserDBManager.userInventory.HasItem(current.idItem) || equippedWeapons.Contains(current.idWeapon))
            {
                changed |= slots[i] != 0;
                slots[i] = 0;
                continue;
            }

            equippedWeapons.Add(current.idWeapon);
            changed |= slots[i] != current.id;
            slots[i] = current.id;
        }

        for (int i = 0; i < slots.Count; i++)
        {
            if (slots[i] != 0)
                continue;

            foreach (WeaponRecord weaponRecord in DBManager.weaponTable.Records)
            {
                WeaponUpgradeRecord current = DBManager.weaponUpgradeTable.GetCurrentWeaponUpgradeRecord(weaponRecord.id);

                if (current != null && !equippedWeapons.Contains(weaponRecord.id) && UserDBManager.userInventory.HasItem(current.idItem))
                {
                    equippedWeapons.Add(weaponRecord.id);
                    slots[i] = current.id;
                    changed = true;
                    break;
                }
            }
        }

        if (changed)
            Save();

        return changed;
    }

    //////////////////////////////////////////////////
    //	Chest slots.
    // ////////////////////////////////////////////////

    /// <summary>
    /// The chest id in slot 0..3; 0 for an empty slot.
    /// </summary>
    public int GetChestInSlot(int slot)
    {
        switch (slot)
        {
            case 0: return Current.idChestSlot0;
            case 1: return Current.idChestSlot1;
            case 2: return Current.idChestSlot2;
            case 3: return Current.idChestSlot3;
            default: return 0;
        }
    }

    /// <summary>
    /// Seconds left until the chest in the slot is open: 0 for an empty slot, a chest not started,
    /// or a ready one.
    /// </summary>
    public float GetChestTimerInSlot(int slot)
    {
        ChestRecord chestRecord = DBManager.chestTable.GetRecordById<ChestRecord>(GetChestInSlot(slot));
        DateTime startTime = GetChestStartTime(slot);

        if (chestRecord == null || startTime == DateTime.MinValue)
            return 0;

        double left = chestRecord.timeToOpen - (DateTime.UtcNow - startTime).TotalSeconds;

        return left > 0 ? (float)left : 0;
    }

    /// <summary>
    /// A chest that was started and whose time has run out.
    /// </summary>
    public bool IsChestReadyInSlot(int slot)
    {
        return GetChestInSlot(slot) != 0 && GetChestStartTime(slot) != DateTime.MinValue && GetChestTimerInSlot(slot) <= 0;
    }

    public void StartOpenChestInSlot(int slot)
    {
        if (GetChestInSlot(slot) == 0)
            return;

        SetChestStartTime(slot, DateTime.UtcNow);
        Save();
    }

    /// <summary>
    /// Puts a chest (0 = none) into the slot, not started.
    /// </summary>
    public void SetChestToSlot(int slot, int idChest)
    {
        SetChestId(slot, idChest);
        Save();
    }

    /// <summary>
    /// The first empty chest slot, or -1 when all are full.
    /// </summary>
    public int GetFreeChestSlot()
    {
        for (int slot = 0; slot < ChestSlotCount; slot++)
        {
            if (GetChestInSlot(slot) == 0)
                return slot;
        }

        return -1;
    }

    /// <summary>
    /// Rolls the contents of the chest in the slot and empties the slot; the caller grants them.
    /// </summary>
    public List<ItemData> GetItemsFromChestInSlot(int slot)
    {
        int idChest = GetChestInSlot(slot);

        if (idChest == 0)
            return new List<ItemData>();

        List<ItemData> items = DBManager.chestTable.GetChestItems(idChest);

        SetChestId(slot, 0);
        Save();

        return items;
    }

    /// <summary>
    /// Rolls the contents of a chest opened straight from the shop; the caller grants them.
    /// </summary>
    public List<ItemData> GetItemsFromFreeChest(int idChest)
    {
        return DBManager.chestTable.GetChestItems(idChest);
    }

    private DateTime GetChestStartTime(int slot)
    {
        switch (slot)
        {
            case 0: return Current.idChestStartOpenTimeSlot0;
            case 1: return Current.idChestStartOpenTimeSlot1;
            case 2: return Current.idChestStartOpenTimeSlot2;
            case 3: return Current.idChestStartOpenTimeSlot3;
            default: return DateTime.MinValue;
        }
    }

    private void SetChestStartTime(int slot, DateTime time)
    {
        switch (slot)
        {
            case 0: Current.idChestStartOpenTimeSlot0 = time; break;
            case 1: Current.idChestStartOpenTimeSlot1 = time; break;
            case 2: Current.idChestStartOpenTimeSlot2 = time; break;
            case 3: Current.idChestStartOpenTimeSlot3 = time; break;
        }
    }

    private void SetChestId(int slot, int idChest)
    {
        switch (slot)
        {
            case 0: Current.idChestSlot0 = idChest; break;
            case 1: Current.idChestSlot1 = idChest; break;
            case 2: Current.idChestSlot2 = idChest; break;
            case 3: Current.idChestSlot3 = idChest; break;
        }

        SetChestStartTime(slot, DateTime.MinValue);
    }

    //////////////////////////////////////////////////
    //	Rating bets.
    // ////////////////////////////////////////////////

    /// <summary>
    /// Opens a bet on the coming match against an opponent with that rating.
    /// </summary>
    public void MakeBet(int enemyRaiting)
    {
        Current.hasBet = true;
        Current.betEnemyRaiting = enemyRaiting;
        Save();
    }

    /// <summary>
    /// The rating change the open bet gives on a win (positive) or a loss (negative, never below a
    /// rating of 0); 0 without a bet. Elo: an even match is +30 / -30.
    /// </summary>
    public int GetRaitingIncome(bool win)
    {
        if (!Current.hasBet)
            return 0;

        int raiting = Current.playerRaiting.GetValue();
        double expected = 1.0 / (1.0 + Math.Pow(10.0, (Current.betEnemyRaiting - raiting) / 400.0));

        if (win)
            return Math.Max((int)Math.Round(RaitingBetFactor * (1.0 - expected)), 1);

        return -Math.Min((int)Math.Round(RaitingBetFactor * expected), raiting);
    }

    /// <summary>
    /// Settles the open bet: the rating changes and the rank follows the new rating.
    /// </summary>
    public void LiquidateBet(bool isWinner)
    {
        if (!Current.hasBet)
            return;

        int raiting = Current.playerRaiting.GetValue() + GetRaitingIncome(isWinner);

        Current.playerRaiting = new SafeInt(raiting);
        Current.playerRank = new SafeInt(DBManager.playerRankTable.GetRankByRaiting(raiting));
        Current.hasBet = false;
        Save();
    }
}
