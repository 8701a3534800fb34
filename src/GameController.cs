using UnityEngine;

/// <summary>
/// The running match's controller; the match code reads its phase.
/// </summary>
public class GameController : MonoBehaviour
{
    public GamePhase phase;
}
