using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Dimming background that DialogsService puts behind a dialog; a press on it raises Closed.
/// </summary>
public class Shroud : MonoBehaviour, IPointerDownHandler
{
    public event ShroudClosedHandler Closed;

    public void OnPointerDown(PointerEventData eventData)
    {
        Closed?.Invoke(this);
    }
}
