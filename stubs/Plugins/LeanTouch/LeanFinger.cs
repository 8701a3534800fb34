// Stand-in for Lean Touch's LeanFinger: one finger (here the mouse, index 0) with its screen positions.
using UnityEngine;

namespace Lean.Touch
{
    public class LeanFinger
    {
        public int Index;
        /// <summary>Held down this frame.</summary>
        public bool Set;
        public bool LastSet;
        public Vector2 LastScreenPosition;
        public Vector2 ScreenPosition;

        public bool Down => Set && !LastSet;
        public bool Up => !Set && LastSet;
        public Vector2 ScreenDelta => ScreenPosition - LastScreenPosition;
    }
}
