/*
 * Editor-creatable asset linking a chest to a pack, with a chest pack type and a min and max
 * count.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Settings/" + "DB/ChestPackSetting")]
public class ChestPackSetting : ScriptableObject
{
    public ChestSetting chestSetting;
    public PackSetting packSetting;
    public ChestPackTypes chestPackType;
    public int minCount;
    public int maxCount;
}
