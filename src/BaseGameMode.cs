using UnityEngine;

/// <summary>
/// The running match's mode: who the enemy is and how long a round lasts.
/// </summary>
public class BaseGameMode : MonoBehaviour
{
    public string enemyPlayerName;
    /// <summary>
    /// Seconds of play before the round ends on time.
    /// </summary>
    public float timeLimit = 180f;

    /// <summary>
    /// The result when time is up: the side with more kills wins, equal kills is a draw (null).
    /// </summary>
    public virtual bool? GetWinnerOnTime(int myKills, int enemyKills)
    {
        if (myKills == enemyKills)
            return null;
        return myKills > enemyKills;
    }
}
