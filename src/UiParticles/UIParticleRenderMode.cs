using UnityEngine;

#if UNITY_5_3_OR_NEWER
#endif

namespace UiParticles
{
    public enum UiParticleRenderMode
    {
        Billboard,
        StreachedBillboard,
    }
}
