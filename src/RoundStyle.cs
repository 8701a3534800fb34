/*
 * Match format, where Rounds is zero and the default, and OneMacht is one.
 */
using UnityEngine;

public enum RoundStyle
{
    Rounds = 0,
    OneMacht,
}
