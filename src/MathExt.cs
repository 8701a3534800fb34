using System;
using UnityEngine;

public static class MathExt
{
    /// <summary>
    /// Yaw in degrees of the direction from -> to on the XZ plane, in the same convention as
    /// Transform.eulerAngles.y (0 along +Z, 90 along +X).
    /// </summary>
    public static float CalculateHorizontalAngle(Vector3 from, Vector3 to)
    {
        Vector3 direction = to - from;
        return (float)(Math.Atan2(direction.x, direction.z) * 180.0 / Math.PI);
    }
}
