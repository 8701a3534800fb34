using TMPro;
using UnityEngine;

/// <summary>
/// A coin reward in the case rewards list.
/// </summary>
public class MoneyListItem : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI _moneyCount;

    public void SetMoneyCount(int count)
    {
        _moneyCount.text = count.ToString();
    }
}
