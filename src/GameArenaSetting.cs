/*
 * Editor-creatable asset giving an arena its id, scene id and backing item.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Settings/" + "DB/GameArenaSetting")]
public class GameArenaSetting : ScriptableObject
{
    public ItemSetting itemSetting;
    public int id;
    public int idScene;
}
