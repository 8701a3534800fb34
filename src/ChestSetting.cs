/*
 * Editor-creatable asset describing one chest: its id, backing item, name, weight, opening time,
 * prefab name and per-rarity caps on distinct cards.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Settings/" + "DB/ChestSetting")]
public class ChestSetting : ScriptableObject
{
    public int id;
    public ItemSetting itemSetting;
    public string chestName;
    public int weight;
    public int timeToOpen;
    public string prefabName;
    public int maxCommonDifferentCards;
    public int maxRareDifferentCards;
    public int maxEpicDifferentCards;
}
