/*
 * Names the Unity layer indices the game uses. A helper assigns a layer to an object and,
 * optionally, its whole hierarchy, and nested constants combine layers into raycast masks.
 */
using UnityEngine;

public static class CustomLayers
{
    public const int Default = 0;
    public const int TransparentFX = 1;
    public const int IgnoreRaycast = 2;
    public const int Water = 4;
    public const int UI = 5;
    public const int Player = 8;
    public const int Enemy = 9;
    public const int Obstacle = 10;
    public const int BrokenObstacle = 11;
    public const int TriggerZone = 12;
    public const int MiniMap = 13;
    public const int LoSBlock = 14;

    public static void SetLayer(GameObject go, int layer, bool allChildren)
    {
        // A null object is ignored, so the call does nothing.
        if (go == null)
            return;

        go.layer = layer;

        if (!allChildren)
            return;

        // Recursion is depth-first and reaches every descendant, not just direct children.
        for (var i = 0; i < go.transform.childCount; i++)
            SetLayer(go.transform.GetChild(i).gameObject, layer, true);
    }

    public static class Mask
    {
        /// <summary>
        /// Each layer sets bit 1 &lt;&lt; index. For example, Bullet = 1 + 256 + 512 + 1024 = 1793,
        /// and CameraBullet adds 16384 for LoSBlock.
        /// </summary>
        public const int Bullet = 1 << Default | 1 << Player | 1 << Enemy | 1 << Obstacle;
        public const int CameraBullet = 1 << Default | 1 << Player | 1 << Enemy | 1 << Obstacle | 1 << LoSBlock;
        public const int TroughBullet = 1 << Player | 1 << Enemy | 1 << Obstacle;
        public const int Outliner = 1 << Player;
    }
}
