using UnityEngine;

/// <summary>
/// The running match's mode.
/// </summary>
public class BaseGameMode : MonoBehaviour
{
    public string enemyPlayerName;
}
