using UnityEngine;

/// <summary>
/// Marks an object of the match as a game unit; its PhotonView identifies the unit.
/// </summary>
[RequireComponent(typeof(PhotonView))]
public class GameUnitTracker : MonoBehaviour
{
}
