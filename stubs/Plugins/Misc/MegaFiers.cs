// Stand-in for MegaFiers' MegaBox3 and MegaModifiers: only the field types of the game's MegaModContext.
using UnityEngine;

/// <summary>A bounding box (a value: copying a MegaModContext copies it).</summary>
public struct MegaBox3
{
}

/// <summary>A modifier stack; nothing deforms meshes here.</summary>
public class MegaModifiers : MonoBehaviour
{
}
