using UnityEngine;

/// <summary>
/// Design asset for one player level: the total experience at which it is reached.
/// </summary>
[CreateAssetMenu(menuName = "Settings/" + "DB/PlayerLevelSetting")]
public class PlayerLevelSetting : ScriptableObject
{
    public int level;
    public int exp;
}
