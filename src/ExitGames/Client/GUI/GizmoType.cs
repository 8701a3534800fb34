using UnityEngine;

namespace ExitGames.Client.GUI
{
    /// <summary>
    /// GizmoType enumerator: A selection of types to represent gizmos.
    /// </summary>
    /// <seealso cref="GizmoTypeDrawer"/>
    public enum GizmoType
    {
        /// <summary>
        /// Choice to represent a wire sphere for gizmos.
        /// </summary>
        WireSphere,
        /// <summary>
        /// Choice to represent a primitive sphere for gizmos.
        /// </summary>
        Sphere,
        /// <summary>
        /// Choice to represent a wire cube for gizmos.
        /// </summary>
        WireCube,
        /// <summary>
        /// Choice to represent a primitive cube for gizmos.
        /// </summary>
        Cube
    }
}
