// Stand-in for the MFPS shooter kit's bl_UIReferences: the match result (winner state, team scores) that the battle leaves for the result screen.
using UnityEngine;

public class bl_UIReferences : MonoBehaviour
{
    private static bl_UIReferences _instance;

    /// <summary>The one in the scene, or null.</summary>
    public static bl_UIReferences Instance
    {
        get
        {
            if (_instance == null) _instance = FindObjectOfType<bl_UIReferences>();
            return _instance;
        }
    }

    /// <summary>true: the local team won, false: it lost, null: a draw.</summary>
    public bool? winnerState;
    public int MyTeamResult;
    public int EnemyTeamResult;
}
