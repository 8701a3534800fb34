// Stand-in for the MFPS shooter kit's bl_GameManager: holds the local player's object once it is spawned.
using UnityEngine;

public class bl_GameManager : MonoBehaviour
{
    public GameObject OurPlayer;
}
