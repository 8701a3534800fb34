/*
 * Fills one store tile from a configured product entry and the matching store product, then
 * reports purchases by the store product's id. InitWithData must run before the buy button is
 * used, since the click reads the stored product.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using SeltaRia.Attributes;
using SeltaRia.Core;

public class IAPShopItem : DIBehaviour
{
	[Inject]
	private IAPProductsSettings _iapProductsSettings;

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

	private IAPProduct _iapProduct;

	private Product _product;

	public Action<string> OnBuyItem;

	internal void InitWithData(IAPProduct iapProduct, Product product)
	{
		_iapProduct = iapProduct;
		_product = product;
		_iconHolder.sprite = _iapProduct.Icon;
		_nameText.text = _iapProduct.Name;
		_countText.text = $"x{_iapProduct.Count}";
		// The badge starts hidden; when both flags are set, the best-value text is written last
		// and is the one shown.
		_additionHolder.SetActive(false);
		if (_iapProduct.MostPopular)
		{
			_additionHolder.SetActive(true);
			_additionText.text = "MOST POPULAR";
		}
		if (_iapProduct.BestValue)
		{
			_additionHolder.SetActive(true);
			_additionText.text = "BEST VALUE";
		}
		// The price comes from the store's localized price string, not from the configured entry.
		_priceText.text = $"{_product.metadata.localizedPriceString}";
	}

	public void OnBuyButtonClick()
	{
		if (OnBuyItem != null)
		{
			OnBuyItem(_product.definition.id);
		}
	}
}
