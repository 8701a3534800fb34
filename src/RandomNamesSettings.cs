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
        if (names == null || names.Length == 0)
            return string.Empty;

        return names[URandom.core.Range(0, names.Length)];
    }
}
