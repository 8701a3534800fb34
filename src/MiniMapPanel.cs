using UnityEngine;

/// <summary>
/// The level's minimap: GameScreen moves its UI under the screen's minimap container and fades it in.
/// </summary>
public class MiniMapPanel : MonoBehaviour
{
    public GameObject MiniMapUI;
    public CanvasGroup MiniMapUICanvasGroup;
}
