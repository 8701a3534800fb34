/*
 * Connection verification states, where Offline is zero and so the default.
 */
using UnityEngine;

namespace SeltaRia.Communication
{ 
    public enum InetVerifierStatus
    {
        Offline,
        PendingVerification,
        Error,
        Mismatch,
        NetVerified,
    }
}
