using UnityEngine;

#if UNITY_5_3_OR_NEWER
using UnityEngine.Profiling;
#endif

namespace UiParticles
{
    public enum UiParticleRenderMode
    {
        Billboard,
        StreachedBillboard,
    }
}
