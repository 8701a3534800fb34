// Stand-in for Realistic Tank Controller's RTC_TankController: holds the top-speed modifier that abilities set.
using UnityEngine;

public class RTC_TankController : MonoBehaviour
{
    /// <summary>Multiplies the tank's top speed (1 = normal).</summary>
    public float maxSpeedMod = 1f;
}
