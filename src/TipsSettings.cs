using UnityEngine;
using SeltaRia.Core;

/// <summary>
/// Tips shown on the loading logo.
/// </summary>
[CreateAssetMenu(menuName = "Settings/" + "Tips Settings")]
public class TipsSettings : ScriptableObject, ISettings
{
    public string[] tips;

    public string GetRandomTip()
    {
        if (tips == null || tips.Length == 0)
            return string.Empty;

        return tips[URandom.core.Range(0, tips.Length)];
    }
}
