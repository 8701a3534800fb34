// Stand-in for Lean Touch's LeanGesture: gestures computed from a list of fingers.
using System.Collections.Generic;
using UnityEngine;

namespace Lean.Touch
{
    public static class LeanGesture
    {
        /// <summary>The fingers' average screen movement this frame.</summary>
        public static Vector2 GetScreenDelta(List<LeanFinger> fingers)
        {
            var delta = Vector2.zero;
            if (fingers == null || fingers.Count == 0) return delta;
            foreach (var f in fingers) delta += f.ScreenDelta;
            return delta / fingers.Count;
        }

        public static Vector2 GetScaledDelta(List<LeanFinger> fingers) => GetScreenDelta(fingers) * LeanTouch.ScalingFactor;

        /// <summary>
        /// How much the fingers spread apart this frame (current / last average distance to their centre); 1 with fewer
        /// than two fingers. The mouse wheel is not read, so wheelSensitivity changes nothing.
        /// </summary>
        public static float GetPinchScale(List<LeanFinger> fingers, float wheelSensitivity = 0f)
        {
            if (fingers == null || fingers.Count < 2) return 1f;
            Vector2 center = Vector2.zero, lastCenter = Vector2.zero;
            foreach (var f in fingers) { center += f.ScreenPosition; lastCenter += f.LastScreenPosition; }
            center /= fingers.Count;
            lastCenter /= fingers.Count;
            float dist = 0f, lastDist = 0f;
            foreach (var f in fingers)
            {
                dist += Vector2.Distance(center, f.ScreenPosition);
                lastDist += Vector2.Distance(lastCenter, f.LastScreenPosition);
            }
            return dist > 0f && lastDist > 0f ? dist / lastDist : 1f;
        }
    }
}
