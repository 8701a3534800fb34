/*
 * Editor-creatable asset placing an item in a pack, with a money type, weight and min and max
 * count.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Settings/" + "DB/ItemPackSetting")]
public class ItemPackSetting : ScriptableObject
{
    public ItemSetting item;
    public PackSetting pack;
    public MoneyType moneyType;
    public int weight;
    public int minCount;
    public int maxCount;
}
