/*
 * View sync modes: Off is zero, then reliable delta-compressed and two unreliable modes.
 */
using UnityEngine;

public enum ViewSynchronization
{ 
    Off,
    ReliableDeltaCompressed,
    Unreliable,
    UnreliableOnChange,
}
