// Stand-in for the MFPS shooter kit's bl_PlayerDamageManager: a player's health.
using UnityEngine;

public class bl_PlayerDamageManager : MonoBehaviour
{
    public float health = 100f;
}
