using System;
using System.Collections.Generic;
using SeltaRia.Game;

/// <summary>
/// One weapon shop slot offer: count cards of item idItem for totalPrice in MoneyType; idItem 0 is
/// a locked slot, buyed a slot already bought in this deal.
/// </summary>
public class UserTankShopSlotRecord : DBRecord
{
    [DBField("idItem")] public SafeInt idItem;
    [DBField("count")] public SafeInt count;
    [DBField("totalPrice")] public SafeInt totalPrice;
    [DBField("buyed")] public bool buyed;
    [DBField("idMoneyType")] public int idMoneyType;

    public UserTankShopSlotRecord(DBTable parentTable) : base(parentTable)
    {
    }

    public MoneyType MoneyType
    {
        get
        {
            return (MoneyType)idMoneyType;
        }
        set
        {
            idMoneyType = (int)value;
        }
    }
}

/// <summary>
/// The four weapon shop slots, ids 1..4. They are rolled together for the player's rank when the
/// deal period ends; slots the rank does not open stay locked.
/// </summary>
public class UserTankShopSlotTable : DBTable
{
    public const int SlotCount = 4;

    public UserTankShopSlotTable() : base(DBManager.database, "UserTankShopSlot", typeof(UserTankShopSlotRecord), false, false)
    {
    }

    protected override void LoadTestData()
    {
        LoadSavedRows();

        for (int slot = 1; slot <= SlotCount; slot++)
        {
            if (GetRecordById(slot) != null)
                continue;

            UserTankShopSlotRecord record = MakeRecord() as UserTankShopSlotRecord;
            record.id = slot;
            AddRecord(record);
        }
    }

    public override void Save()
    {
        UserDBManager.Save();
    }

    /// <summary>
    /// Pays the slot's price and adds its cards; false when the slot is locked, bought already or
    /// the balance is short.
    /// </summary>
    public bool BuySlot(int slot)
    {
        UserTankShopSlotRecord record = GetRecordById<UserTankShopSlotRecord>(slot);

        if (record == null || record.buyed || record.idItem.GetValue() <= 0 ||
            !UserDBManager.user.HasMoney(record.MoneyType, record.totalPrice.GetValue()))
            return false;

        record.buyed = true;
        UserDBManager.user.AddMoney(record.MoneyType, -record.totalPrice.GetValue());
        UserDBManager.userInventory.AddItem(record.idItem.GetValue(), record.count.GetValue());

        return true;
    }

    /// <summary>
    /// Rolls a new deal: every slot the player's rank opens gets a different card offer, the others
    /// are locked; the deal's start time is now.
    /// </summary>
    public void GenerateAllSlots(GameSettings gameSettings)
    {
        List<int> excludedTanks = new List<int>();

        for (int slot = 1; slot <= SlotCount; slot++)
        {
            SetSlot(slot, gameSettings, excludedTanks);
        }

        UserDBManager.user.Current.shopTankSlotsGenerationDate = DateTime.UtcNow;
        Save();
    }

    /// <summary>
    /// After a rank-up, rolls offers into the slots the new rank opens, keeping the others; nothing
    /// before the first deal.
    /// </summary>
    public void FillOpenedSlots(GameSettings gameSettings)
    {
        if (UserDBManager.user.Current.shopTankSlotsGenerationDate == DateTime.MinValue)
            return;

        List<int> excludedTanks = new List<int>();
        bool changed = false;

        foreach (UserTankShopSlotRecord record in _records)
        {
            if (record.idItem.GetValue() > 0)
                excludedTanks.Add(record.idItem.GetValue());
        }

        for (int slot = 1; slot <= SlotCount; slot++)
        {
            if (GetRecordById<UserTankShopSlotRecord>(slot).idItem.GetValue() <= 0 && IsSlotOpen(slot))
            {
                SetSlot(slot, gameSettings, excludedTanks);
                changed = true;
            }
        }

        if (changed)
            Save();
    }

    private bool IsSlotOpen(int slot)
    {
        PlayerRankRecord rankRecord = DBManager.playerRankTable.GetRecordById<PlayerRankRecord>(UserDBManager.user.Current.playerRank.GetValue());

        return rankRecord != null && slot <= rankRecord.tankSlotCount;
    }

    private void SetSlot(int slot, GameSettings gameSettings, List<int> excludedTanks)
    {
        UserTankShopSlotRecord record = GetRecordById<UserTankShopSlotRecord>(slot);
        ShopSlotItem slotItem = new ShopSlotItem();

        if (IsSlotOpen(slot) && gameSettings.shopTankSlotSettings != null && slot <= gameSettings.shopTankSlotSettings.Length)
        {
            slotItem = DBManager.chestPlayerRankTable.GetRandomShopSlotItem(gameSettings.shopTankGenerationSetting,
                gameSettings.shopTankSlotSettings[slot - 1], UserDBManager.user.Current.playerRank.GetValue(), excludedTanks);
        }

        record.idItem = new SafeInt(slotItem.idItem);
        record.count = new SafeInt(slotItem.count);
        record.totalPrice = new SafeInt(slotItem.totalPrice);
        record.MoneyType = slotItem.moneyType;
        record.buyed = false;
    }
}
