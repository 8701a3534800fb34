using System;

/// <summary>
/// What one weapon shop slot offers: cards of this rarity (or the nearest rarity the player's rank
/// has), a count range and the currency.
/// </summary>
[Serializable]
public class ShopTankSlotSetting
{
    public ItemRarity rarity;
    public int minCount = 1;
    public int maxCount = 1;
    public MoneyType moneyType = MoneyType.Coins;
}
