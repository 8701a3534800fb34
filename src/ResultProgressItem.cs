using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A rank progress bar of the result dialog: its fill shows the value (0..1).
/// </summary>
public class ResultProgressItem : MonoBehaviour
{
    [SerializeField] private Image _progressBar;
    [SerializeField] private float _animationDuration = 1f;

    public Image ProgressBar => _progressBar;

    public void SetValue(float value)
    {
        _progressBar.fillAmount = Mathf.Clamp01(value);
    }

    public void SetAndAnimateValue(float fromValue, float toValue)
    {
        SetValue(fromValue);
        DOTween.To(() => _progressBar.fillAmount, SetValue, toValue, _animationDuration);
    }
}
