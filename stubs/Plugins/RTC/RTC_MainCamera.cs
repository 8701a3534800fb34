// Stand-in for Realistic Tank Controller's RTC_MainCamera: the battle camera, the tank it follows and its orbit / zoom fields of view.
using UnityEngine;

public class RTC_MainCamera : MonoBehaviour
{
    public Camera cam;
    public Transform currentTank;
    public float orbitCameraFOV = 60f;
    public float orbitZoomCameraFOV = 20f;
}
