using System;

/// <summary>
/// Prices of one weapon card in the shop's weapon slots, indexed by ItemRarity.
/// </summary>
[Serializable]
public class ShopTankGenerationSetting
{
    public int[] coinsPerCard = { 10, 20, 50, 200 };
    public int[] gemsPerCard = { 1, 2, 5, 20 };

    /// <summary>
    /// Price of count cards of the given rarity in that currency.
    /// </summary>
    public int GetPrice(ItemRarity rarity, MoneyType moneyType, int count)
    {
        int[] prices = moneyType == MoneyType.Gems ? gemsPerCard : coinsPerCard;
        int index = Math.Min((int)rarity, prices.Length - 1);

        return index < 0 ? 0 : prices[index] * count;
    }
}
