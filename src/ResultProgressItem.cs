using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A rank progress bar of the result dialog: its fill shows a fraction of the way to the next
/// rank (clamped to 0..1 on screen), set at once or animated from one value to another.
/// </summary>
public class ResultProgressItem : MonoBehaviour
{
    [SerializeField]
    private Image _progressBar;

    public float animationDelay = 0.5f;
    public float animationDuration = 1f;

    private float _value;
    private Tween _tween;

    public Image ProgressBar => _progressBar;

    public void SetValue(float value)
    {
        _tween?.Kill();
        _tween = null;
        apply(value);
    }

    public void SetAndAnimateValue(float fromValue, float toValue)
    {
        SetValue(fromValue);
        _tween = DOTween.To(() => _value, apply, toValue, animationDuration).SetDelay(animationDelay);
    }

    private void apply(float value)
    {
        _value = value;
        _progressBar.fillAmount = value;
    }

    private void OnDestroy()
    {
        _tween?.Kill();
    }
}
