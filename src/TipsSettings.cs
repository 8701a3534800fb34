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
        return URandom.core.Pick(tips);
    }
}
