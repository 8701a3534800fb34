using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Progress of the cards collected toward an upgrade: "count/max" and a fill; set MaxCount, then
/// Count. Full when Count reaches MaxCount.
/// </summary>
public class CardsProgressBar : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI _countText;
    [SerializeField] private Image _fill;

    private int _count;
    private int _maxCount;

    public int MaxCount
    {
        get => _maxCount;
        set { _maxCount = value; Refresh(); }
    }

    public int Count
    {
        get => _count;
        set { _count = value; Refresh(); }
    }

    public bool IsFull => _count >= _maxCount;

    private void Refresh()
    {
        _countText.text = string.Format("{0}/{1}", _count, _maxCount);
        _fill.fillAmount = _maxCount > 0 ? Mathf.Clamp01((float)_count / _maxCount) : 1f;
    }
}
