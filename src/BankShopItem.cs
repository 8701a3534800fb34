using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One exchange pack of the bank: coins bought with gems at the price of its item (cardCost coins
/// for cost gems). Buy hands the item to the shop, which buys it through the user table.
/// </summary>
public class BankShopItem : MonoBehaviour
{
    [SerializeField]
    private Image _iconHolder;

    [SerializeField]
    private TextMeshProUGUI _countText;

    [SerializeField]
    private TextMeshProUGUI _nameText;

    [SerializeField]
    private GameObject _additionHolder;

    [SerializeField]
    private TextMeshProUGUI _additionText;

    [SerializeField]
    private TextMeshProUGUI _priceText;

    public Action<BankShopItem> OnBuyItem;

    public ItemRecord ItemRecord { get; private set; }

    public void InitWithData(ExchangeProduct exchangeProduct)
    {
        ItemRecord = DBManager.itemTable.GetRecordById<ItemRecord>(exchangeProduct.ItemSetting.id);

        _iconHolder.sprite = exchangeProduct.Icon;
        _nameText.text = exchangeProduct.Name;
        _countText.text = string.Format("x{0}", ItemRecord.cardCost);
        _priceText.text = string.Format("{0}", ItemRecord.cost);

        // As in IAPShopItem, "BEST VALUE" wins when both tags are set.
        _additionHolder.SetActive(exchangeProduct.MostPopular || exchangeProduct.BestValue);
        if (exchangeProduct.MostPopular)
            _additionText.text = "MOST POPULAR";
        if (exchangeProduct.BestValue)
            _additionText.text = "BEST VALUE";
    }

    public void OnBuyButtonClick()
    {
        OnBuyItem?.Invoke(this);
    }
}
