// Stand-in for Realistic Tank Controller's RTC_MainCamera: the battle camera, the tank it follows (from behind, looking
// where the tank looks) and its orbit / zoom fields of view.
using UnityEngine;

public class RTC_MainCamera : MonoBehaviour
{
    public Camera cam;
    public Transform currentTank;
    public float orbitCameraFOV = 60f;
    public float orbitZoomCameraFOV = 20f;
    /// <summary>The camera's place in the tank's space.</summary>
    public Vector3 offset = new Vector3(0f, 2f, -5f);

    private void LateUpdate()
    {
        if (currentTank == null) return;
        transform.position = currentTank.position + currentTank.rotation * offset;
        transform.rotation = currentTank.rotation;
    }
}
