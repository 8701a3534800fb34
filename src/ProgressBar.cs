using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A bar filled from 0 to 1 (the enemy health widget's hit points).
/// </summary>
public class ProgressBar : MonoBehaviour
{
    [SerializeField]
    private Image _fill;

    public void SetValue(float value)
    {
        _fill.fillAmount = Mathf.Clamp01(value);
    }
}
