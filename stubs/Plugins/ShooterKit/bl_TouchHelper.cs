// Stand-in for the MFPS shooter kit's bl_TouchHelper: the touches that the camera look must ignore (held by the joystick).
using System.Collections.Generic;
using UnityEngine;

public class bl_TouchHelper : MonoBehaviour
{
    private static bl_TouchHelper _instance;

    /// <summary>The one in the scene; created when there is none.</summary>
    public static bl_TouchHelper Instance
    {
        get
        {
            if (_instance == null) _instance = FindObjectOfType<bl_TouchHelper>();
            if (_instance == null) _instance = new GameObject("TouchHelper").AddComponent<bl_TouchHelper>();
            return _instance;
        }
    }

    public List<int> ActiveIgnoreTouches = new List<int>();
}
