// Stand-in for the MFPS shooter kit's bl_GunManager: holds the player's current gun.
using UnityEngine;

public class bl_GunManager : MonoBehaviour
{
    public bl_Gun CurrentGun;
}
