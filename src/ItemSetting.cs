/*
 * Editor-creatable asset describing one item: id, type, code, name, description, card cost, cost
 * and money type, rarity, hidden flag and sort order.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Settings/" + "DB/ItemSetting")]
public class ItemSetting : ScriptableObject
{
    public int id;
    public ItemType itemType;
    public string code;
    public string itemName;
    public string itemDescription;
    public int cardCost;
    public int cost;
    public MoneyType moneyType;
    public ItemRarity itemRarity;
    public bool isHidden;
    public int orderNum;
}
