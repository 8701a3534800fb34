/// <summary>
/// Types for items, rewards and currency: box states, chest packs, rarities, item kinds, money
/// sources and a reward entry struct.
/// </summary>
public enum BoxItemState
{
    None = 0,
    Closed = 1,
    Opening = 2,
    Open = 3,
}

public enum ChestPackTypes
{
    Unknown = 0,
    Money = 1,
    CommonTank = 2,
    RareTank = 3,
    EpicTank = 4,
}

public struct ItemData
{
    public int idItem;
    public MoneyType moneyType;
    public int count;
}

public enum ItemEffect
{
    Pulsing = 0,
    Fade = 1,
    None = 2,
}

public enum ItemRarity
{
    Common = 0,
    Uncommon = 1,
    Rare = 2,
    Epic = 3,
    /// <summary>
    /// ItemRarityCount = 4 equals the number of rarities above it, so it works as a count or loop
    /// bound rather than as a real rarity.
    /// </summary>
    ItemRarityCount = 4,
}

public enum ItemType
{
    WeaponUpgrade = 0,
    WeaponCard = 1,
    Pack = 2,
    Chest = 3,
    GameArena = 4,
    Skill = 5,
    ConvertGemsToCoins = 6,
}

public enum MoneyChange
{
    InGame = 0,
    BuyIap = 1,
    Offerwall = 2,
    Server = 3,
}

public enum MoneyType
{
    /// <summary>
    /// None = 0 makes the MoneyType of an unset ItemData default to None.
    /// </summary>
    None = 0,
    Coins = 1,
    Gems = 2,
}
