using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A bar filled from 0 to 1.
/// </summary>
public class ProgressBar : MonoBehaviour
{
    [SerializeField] private Image _fill;

    public void SetValue(float value)
    {
        _fill.fillAmount = value;
    }
}
