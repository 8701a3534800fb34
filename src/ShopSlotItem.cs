/// <summary>
/// A rolled weapon shop offer: count cards of item idItem for totalPrice; idItem 0 means no offer.
/// </summary>
public struct ShopSlotItem
{
    public int idItem;
    public int count;
    public int totalPrice;
    public MoneyType moneyType;
}
