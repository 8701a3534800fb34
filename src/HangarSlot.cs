/*
 * Drives one hangar slot's UI. Setters push a name, a level string, a rarity tint and card
 * progress into serialized labels, images and a progress bar, and they show or hide an arrow and
 * the progress bar. A click is forwarded with the slot's own SlotIndex through OnSlotClick, so one
 * listener can tell slots apart. The caller assigns SlotIndex and subscribes to OnSlotClick. No
 * state is kept beyond these references.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class HangarSlot : MonoBehaviour
{
	[SerializeField]
	public Color _commonColor;

	[SerializeField]
	public Color _epicColor;

	[SerializeField]
	public Color _rareColor;

	[SerializeField]
	public Color _uncommonColor;

	[SerializeField]
	public Image _rarityLight;

	[SerializeField]
	private GameObject _typeLightIcon;

	[SerializeField]
	private GameObject _typeMTBIcon;

	[SerializeField]
	private GameObject _typeTankDestoroyerIcon;

	[SerializeField]
	private GameObject _arrow;

	[SerializeField]
	private GameObject _hitZone;

	[SerializeField]
	private TextMeshProUGUI _tankLevelLabel;

	[SerializeField]
	private TextMeshProUGUI _tankNameLabel;

	[SerializeField]
	public CardsProgressBar _progressBar;

	public Action<int> OnSlotClick;

	public int SlotIndex;

	public GameObject HitZone
	{
		get
		{
			return _hitZone;
		}
	}

	public void SetArrowVisible(bool value)
	{
		_arrow.SetActive(value);
	}

	public void SetProgressVisible(bool value)
	{
		_progressBar.gameObject.SetActive(value);
	}

	public void SetWeaponName(string name)
	{
		_tankNameLabel.text = name;
	}

	public void SetTankLevel(string name)
	{
		_tankLevelLabel.text = name;
	}

	public void OnSlotButtonClick()
	{
		// With no subscriber, the click is ignored.
		if (OnSlotClick != null)
		{
			OnSlotClick(SlotIndex);
		}
	}

	public void SetCardsProgress(int count, int maxCount)
	{
		_progressBar.MaxCount = maxCount;
		_progressBar.Count = count;
	}

	public void SetWeaponRarity(ItemRarity rarity)
	{
		// A rarity that matches none of the four cases leaves the light's current color unchanged.
		switch (rarity)
		{
		case ItemRarity.Common:
			_rarityLight.color = _commonColor;
			break;
		case ItemRarity.Uncommon:
			_rarityLight.color = _uncommonColor;
			break;
		case ItemRarity.Rare:
			_rarityLight.color = _rareColor;
			break;
		case ItemRarity.Epic:
			_rarityLight.color = _epicColor;
			break;
		}
	}

	public void SetWeaponType(GunType gunType)
	{
		_typeMTBIcon.SetActive(false);
		_typeLightIcon.SetActive(false);
		_typeTankDestoroyerIcon.SetActive(false);
	}
}
