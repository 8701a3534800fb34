using UnityEngine;

/// <summary>
/// Design asset for one pack; item is the Pack-type item that stands for it. Its contents are the
/// ItemPackSetting assets pointing at it.
/// </summary>
[CreateAssetMenu(menuName = "Settings/" + "DB/PackSetting")]
public class PackSetting : ScriptableObject
{
    public int id;
    public string code;
    public ItemSetting item;
}
