/*
 * Holds the item catalogue: type, code, name, price and price in cards, money type, rarity,
 * visibility and sort order. The enum-typed properties cast to and from the stored integer
 * columns. Icons load from Resources by item id with a shared fallback image. The table also
 * offers lookups by code and type, or by type alone.
 */
using System.Collections.Generic;
using UnityEngine;

public class ItemRecord : DBRecord
{
    //////////////////////////////////////////////////
    //	Variables.
    // ////////////////////////////////////////////////

    [DBField("idItemType")] public int idItemType;
    [DBField("code")] public string code;
    [DBField("name")] public string name;
    [DBField("description")] public string description;
    [DBField("cost")] public SafeInt cost;
    [DBField("cardCost")] public SafeInt cardCost;
    [DBField("idMoneyType")] public int idMoneyType;
    [DBField("isHidden")] public bool isHidden;
    [DBField("orderNum")] public int orderNum;
    /// <summary>
    /// The field is named rarity but maps to the idItemRarity column; the ItemRarity property casts
    /// it to the enum.
    /// </summary>
    [DBField("idItemRarity")] public int rarity;
    
    /// <summary>
    /// Fallback icon path used when an item has no texture of its own.
    /// </summary>
    public static readonly string NotFoundIconFilename = "Media/Items/Item_0";


    //////////////////////////////////////////////////
    //	Initialize.
    // ////////////////////////////////////////////////
    public ItemRecord(DBTable parentTable) : base(parentTable)
    {

    }

    //////////////////////////////////////////////////
    //	Methods.
    // ////////////////////////////////////////////////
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

    public string GetIconFilename()
    {
        // The icon path is built from the id: item 42 maps to Media/Items/Item_42.
        return string.Format("Media/Items/Item_{0}", id);
    }

    public Texture GetIcon()
    {
        return LoadIcon(GetIconFilename());
    }

    private Texture LoadIcon(string itemTextureFilename)
    {
        Texture icon = Resources.Load<Texture>(itemTextureFilename);

        // Resources.Load returns null for a missing asset, so the shared fallback is loaded
        // instead. Null can still come back if the fallback is missing too.
        if (icon == null)
        {
            icon = Resources.Load<Texture>(NotFoundIconFilename);
        }

        return icon;
    }

    public ItemRarity ItemRarity
    {
        get
        {
            return (ItemRarity)rarity;
        }
        set
        {
            rarity = (int)value;
        }
    }

    public ItemType ItemType
    {
        get
        {
            return (ItemType)idItemType;
        }
        set
        {
            idItemType = (int)value;
        }
    }
}

public class ItemTable : DBTable
{
    //////////////////////////////////////////////////
    //	Variables.
    // ////////////////////////////////////////////////

    //////////////////////////////////////////////////
    //	Initialize.
    // ////////////////////////////////////////////////
    public ItemTable() : base(DBManager.database, "Item", typeof(ItemRecord), false, false)
    {

    }

    //////////////////////////////////////////////////
    //	Inherited methods.
    // ////////////////////////////////////////////////
    protected override void LoadTestData()
    {
        ItemSetting[] itemSettings = Resources.LoadAll<ItemSetting>("Settings/DB/Items");

        foreach (ItemSetting setting in itemSettings)
        {
            ItemRecord record = MakeRecord() as ItemRecord;

            if (record == null)
                continue;

            record.id = setting.id;
            record.idItemType = (int)setting.itemType;
            record.code = setting.code;
            record.name = setting.itemName;
            record.description = setting.itemDescription;
            // Both prices are wrapped in SafeInt; ChestTable reads them back through GetValue.
            record.cardCost = new SafeInt(setting.cardCost);
            record.cost = new SafeInt(setting.cost);
            record.MoneyType = setting.moneyType;
            record.rarity = (int)setting.itemRarity;
            record.isHidden = setting.isHidden;
            record.orderNum = setting.orderNum;
            AddRecord(record);
        }
    }

    public ItemRecord GetRecordByCodeType(string code, ItemType itemType)
    {
        foreach (ItemRecord r in _records)
        {
            // Both type and code must match, so the same code may exist under different item
            // types. A miss logs an error and returns null.
            if (r.idItemType == (int)itemType && r.code == code)
                return r;
        }

        Debug.LogError("Not found ItemRecord for " + code);

        return null;
    }

    public List<ItemRecord> GetRecordsByType(ItemType itemType)
    {
        // Returns a new list, which is empty when no item has the type.
        List<ItemRecord> records = new List<ItemRecord>();

        foreach (ItemRecord r in _records)
        {
            if (r.ItemType == itemType)
                records.Add(r);
        }

        return records;
    }
}
