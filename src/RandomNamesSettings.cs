using UnityEngine;
using SeltaRia.Core;

/// <summary>
/// Names proposed by the name entry dialog's Random button.
/// </summary>
[CreateAssetMenu(menuName = "Settings/" + "Random Names Settings")]
public class RandomNamesSettings : ScriptableObject, ISettings
{
    public string[] names;

    /// <summary>
    /// An empty list gives an empty name.
    /// </summary>
    public string GetRandomName()
    {
        return URandom.core.Pick(names);
    }
}
