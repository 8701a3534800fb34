using UnityEngine;

/// <summary>
/// Holds the running match's mode.
/// </summary>
public class GameModeManager : MonoBehaviour
{
}
