/*
 * Empty ScriptableObject with no CreateAssetMenu entry and no fields.
 */
using UnityEngine;

public class BaseGameModeSetting : ScriptableObject
{
    
}
