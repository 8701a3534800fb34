// Stand-in for Lean Touch's LeanFinger: one finger (here the mouse, index 0) with its screen positions and age.
using UnityEngine;

namespace Lean.Touch
{
    public class LeanFinger
    {
        public int Index;
        /// <summary>Seconds since the finger went down.</summary>
        public float Age;
        /// <summary>Held down this frame.</summary>
        public bool Set;
        public bool LastSet;
        public bool StartedOverGui;
        public Vector2 StartScreenPosition;
        public Vector2 LastScreenPosition;
        public Vector2 ScreenPosition;

        public bool Down => Set && !LastSet;
        public bool Up => !Set && LastSet;
        public Vector2 ScreenDelta => ScreenPosition - LastScreenPosition;
        public Vector2 SwipeScreenDelta => ScreenPosition - StartScreenPosition;
    }
}
