// Stand-in for the UIObject3D asset's UIObject3D: a UI element that would render a 3D model; nothing is drawn, so it holds nothing.
using UnityEngine;

namespace UI.ThreeDimensional
{
    public class UIObject3D : MonoBehaviour
    {
    }
}
