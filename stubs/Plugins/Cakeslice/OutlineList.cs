// Stand-in for the cakeslice outline effect's OutlineList: the outline of an object, switched on in a colour and off (nothing is drawn).
using UnityEngine;

namespace cakeslice
{
    public class OutlineList : MonoBehaviour
    {
        /// <summary>The colour index of the outline while it is shown.</summary>
        public int color;
        /// <summary>Whether the outline is shown.</summary>
        public bool outlineActive;

        public void Activate(int colorIndex)
        {
            color = colorIndex;
            outlineActive = true;
        }

        /// <summary>Hides the outline if it is shown in that colour.</summary>
        public void Deactivate(int colorIndex)
        {
            if (outlineActive && color == colorIndex) outlineActive = false;
        }
    }
}
