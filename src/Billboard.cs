/*
 * Turns the object every frame, editor included, to face the main camera horizontally while
 * staying upright.
 */
using UnityEngine;

[ExecuteInEditMode]
public class Billboard : MonoBehaviour
{
    private void LateUpdate()
    {
        var diff = Camera.main.transform.position - transform.position;
        diff = new Vector3(0, diff.y, 0);
        transform.LookAt(Camera.main.transform.position - diff);
    }
}
