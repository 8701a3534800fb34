// Stand-in for Lean Touch's LeanCameraDollySmooth and LeanPitchYawSmooth: components that only hold their settings (nothing is drawn, so the camera is not moved).
using UnityEngine;

namespace Lean.Touch
{
    public class LeanCameraDollySmooth : MonoBehaviour
    {
    }

    public class LeanPitchYawSmooth : MonoBehaviour
    {
        public float Yaw;
        public float YawSensitivity = 0.25f;
        public float PitchSensitivity = 0.25f;
    }
}
