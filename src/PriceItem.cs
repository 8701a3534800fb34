/*
 * Shows a float price in a UI Text label with default number formatting.
 */
using UnityEngine;
using UnityEngine.UI;

public class PriceItem : MonoBehaviour
{
	[SerializeField]
	private Text _priceText;

	public void SetPrice(float price)
	{
		_priceText.text = $"{price}";
	}
}
