// Stand-in for the MFPS shooter kit's bl_PlayerSync: a remote player's damage manager and the point to aim at.
using UnityEngine;

public class bl_PlayerSync : MonoBehaviour
{
    public bl_PlayerDamageManager PDM;
    public Transform HeatTarget;
}
