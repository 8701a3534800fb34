// Stand-in for the MFPS shooter kit's bl_AIMananger: the bots that exist, by instance id.
using System.Collections.Generic;
using UnityEngine;

public class bl_AIMananger : MonoBehaviour
{
    public static Dictionary<int, bl_AIShooterAgent> AllBots = new Dictionary<int, bl_AIShooterAgent>();
}
