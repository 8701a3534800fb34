/*
 * Editor-creatable asset that groups item settings into one array.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Settings/" + "DB/ItemList")]
public class ItemList : ScriptableObject
{
    public ItemSetting[] itemSettings;
}
