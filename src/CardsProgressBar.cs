using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Card-collection bar of a weapon: cards held out of the cards its next level costs, as a fill
/// and a "count/max" label. Callers set MaxCount first, then Count.
/// </summary>
public class CardsProgressBar : MonoBehaviour
{
    [SerializeField]
    private Image _fill;

    [SerializeField]
    private TextMeshProUGUI _countText;

    private int _count;
    private int _maxCount;

    public int Count
    {
        get { return _count; }
        set
        {
            _count = value;
            UpdateView();
        }
    }

    public int MaxCount
    {
        get { return _maxCount; }
        set
        {
            _maxCount = value;
            UpdateView();
        }
    }

    /// <summary>
    /// Enough cards for the level; a bar without a cost (MaxCount 0) is never full.
    /// </summary>
    public bool IsFull
    {
        get { return _maxCount > 0 && _count >= _maxCount; }
    }

    private void UpdateView()
    {
        _fill.fillAmount = _maxCount > 0 ? Mathf.Clamp01((float)_count / _maxCount) : 0f;
        _countText.text = $"{_count}/{_maxCount}";
    }
}
