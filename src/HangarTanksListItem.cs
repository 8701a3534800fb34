/*
 * Shows one weapon card in the hangar list and turns a press-and-hold into a drag. InitData reads
 * the weapon's current and next upgrade from the database service and the player's new-item lists,
 * then sets the icon, name, level, rarity, card progress and greyed look. Pointer events start and
 * stop a hold timer that Update advances each frame; once the timer passes the threshold, the item
 * dispatches StartTankItemDrag with itself. While IsDrag is set from outside, the item follows the
 * finger whose index it captured. A ScrollHangarItems notification restarts the timer, so
 * scrolling the list does not start a drag.
 */
using System;
using System.Collections.Generic;
using Lean.Touch;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using SeltaRia.Attributes;
using SeltaRia.Core;

public class HangarTanksListItem : DIBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler, IEventSystemHandler
{
	[SerializeField]
	public Button _button;

	[SerializeField]
	public Color _commonColor;

	[SerializeField]
	private GameObject _commonIcon;

	/// <summary>
	/// Seconds the pointer has been held; reset on down, up, exit and scroll, and after a drag
	/// starts.
	/// </summary>
	private float _dragTime;

	[SerializeField]
	public Color _epicColor;

	[SerializeField]
	private GameObject _epicIcon;

	[SerializeField]
	private Material _graysclaeMaterial;

	/// <summary>
	/// True between pointer down and up or exit; Update counts hold time only while it is set, and
	/// clears it once a drag is dispatched, so one hold yields one drag notification.
	/// </summary>
	private bool _isPointerDown;

	[SerializeField]
	private GameObject _notFound;

	[Inject]
	private IPlayerDataService _playerDataService;

	[Inject]
	private IDBDataService _dbDataService;

	[SerializeField]
	private CardsProgressBar _progressBar;

	[SerializeField]
	public Color _rareColor;

	[SerializeField]
	private GameObject _rareIcon;

	[SerializeField]
	public Image _rarityLight;

	[SerializeField]
	private GameObject _isUsed;

	[SerializeField]
	private Image _tankIcon;

	[SerializeField]
	private GameObject _tankLevel;

	[SerializeField]
	private TextMeshProUGUI _tankLevelText;

	[SerializeField]
	private TextMeshProUGUI _tankNameText;

	[SerializeField]
	private TextMeshProUGUI _cardsCountText;

	[SerializeField]
	private TextMeshProUGUI _destroyed;

	[SerializeField]
	private GameObject _typeLightIcon;

	[SerializeField]
	private GameObject _typeMTBIcon;

	[SerializeField]
	private GameObject _typeTankDestoroyerIcon;

	[SerializeField]
	public Color _uncommonColor;

	[SerializeField]
	private GameObject _uncommonIcon;

	[SerializeField]
	private GameObject _isNew;

	public Action<WeaponRecord> OnItemClick;

	/// <summary>
	/// The rarity icon chosen by SetRarity; SetGreyscale tints it, so SetRarity must run first.
	/// </summary>
	private GameObject _rarityIcon;

	/// <summary>
	/// A hold has to last longer than this many seconds before a drag starts; at 60 frames per
	/// second that takes 20 frames (20/60 ≈ 0.333).
	/// </summary>
	[SerializeField]
	private readonly float _startDragTime = 0.33f;

	private GameObject _typeIcon;

	/// <summary>
	/// -1 means no finger is captured yet; Update takes the first LeanTouch finger's index, and
	/// SetDragPosition follows only that finger.
	/// </summary>
	private int _fingerIndex = -1;

	public bool IsBoxReward { get; set; }

	public bool IsDrag { get; set; }

	public bool IsVersus { get; set; }

	public WeaponRecord WeaponRecord { get; private set; }

	public WeaponUpgradeRecord CurrentWeaponUpgradeRecord { get; private set; }

	public WeaponUpgradeRecord NextWeaponUpgradeRecord { get; private set; }

	public int CurrentWeaponUpgradeItemId { get; private set; }

	public int CurrentWeaponUpgradeId { get; private set; }

	public int NextWeaponUpgradeItemId { get; private set; }

	public int NextWeaponUpgradeId { get; private set; }

	public ItemRarity WeaponRarity { get; private set; }

	public bool IsOpen { get; private set; }

	public bool IsFound { get; private set; }

	public int FingerIndex
	{
		get
		{
			return _fingerIndex;
		}
		set
		{
			_fingerIndex = value;
		}
	}

	/// <summary>
	/// Starts a fresh hold; Update does the timing.
	/// </summary>
	public void OnPointerDown(PointerEventData eventData)
	{
		_isPointerDown = true;
		_dragTime = 0f;
	}

	/// <summary>
	/// Leaving the item cancels the hold, so sliding off it does not start a drag.
	/// </summary>
	public void OnPointerExit(PointerEventData eventData)
	{
		_isPointerDown = false;
		_dragTime = 0f;
	}

	/// <summary>
	/// Releasing ends the hold too, so a quick click never turns into a drag.
	/// </summary>
	public void OnPointerUp(PointerEventData eventData)
	{
		_isPointerDown = false;
		_dragTime = 0f;
	}

	protected override void onAppInitialized()
	{
		base.onAppInitialized();
		// Listens for list scrolling, so a hold that is really a scroll gesture keeps restarting
		// its timer.
		subscribe(NotificationType.ScrollHangarItems, OnScrollHangarItems);
	}

	private void OnScrollHangarItems(NotificationType notificationtype, object notificationparams)
	{
		// Only a running hold is restarted; with no press there is nothing to reset.
		if (_isPointerDown)
		{
			_dragTime = 0f;
		}
	}

	public void InitData(WeaponRecord weaponRecord)
	{
		// A null record leaves the item as it was.
		if (weaponRecord == null)
		{
			return;
		}
		WeaponRecord = weaponRecord;
		if (_isNew != null)
		{
			// Box-reward views mark a weapon new from the box list, and other views from the
			// general new-weapon list; both match by weapon id.
			if (IsBoxReward)
			{
				_isNew.SetActive(_playerDataService.BoxOpenNewTanksList.Contains(weaponRecord.id));
			}
			else
			{
				_isNew.SetActive(_playerDataService.NewWeaponList.Contains(weaponRecord.id));
			}
		}
		CurrentWeaponUpgradeRecord = _dbDataService.GetCurrentWeaponUpgradeByWeaponId(WeaponRecord.id);
		// Without a current upgrade record nothing below can be filled, so the item keeps whatever
		// earlier calls displayed.
		if (CurrentWeaponUpgradeRecord == null)
		{
			Debug.LogError("Error weapon =" + weaponRecord.weaponName);
			return;
		}
		CurrentWeaponUpgradeRecord = _dbDataService.GetCurrentWeaponUpgradeByWeaponId(WeaponRecord.id);
		NextWeaponUpgradeRecord = _dbDataService.GetNextWeaponUpgradeByWeaponId(WeaponRecord.id);
		CurrentWeaponUpgradeItemId = CurrentWeaponUpgradeRecord.idItem;
		CurrentWeaponUpgradeId = CurrentWeaponUpgradeRecord.id;
		// With no next upgrade, the next ids keep their previous values; the owned branch below
		// then hides the progress bar instead of reading them.
		if (NextWeaponUpgradeRecord != null)
		{
			NextWeaponUpgradeItemId = NextWeaponUpgradeRecord.idItem;
			NextWeaponUpgradeId = NextWeaponUpgradeRecord.id;
		}
		// The sprite path repeats the prefab name as both folder and file, e.g. prefab P loads
		// Weapons/P/P.
		_tankIcon.sprite = Resources.Load<Sprite>("Weapons/" + CurrentWeaponUpgradeRecord.weaponPrefab + "/" + CurrentWeaponUpgradeRecord.weaponPrefab);
		_tankNameText.text = WeaponRecord.weaponName;
		// Owned weapons are open and found, and show progress toward the next upgrade's card cost;
		// unowned ones are closed and count as found only when cards for the current upgrade
		// exist.
		if (_dbDataService.IsWeaponUpgradeInInventoryByItemId(CurrentWeaponUpgradeItemId))
		{
			IsOpen = true;
			IsFound = true;
			_notFound.SetActive(false);
			_progressBar.gameObject.SetActive(true);
			_tankLevel.SetActive(true);
			if (NextWeaponUpgradeRecord != null)
			{
				// For example, a cost of 10 with 4 cards held for the next upgrade shows the bar
				// at 4 of 10.
				_progressBar.MaxCount = _dbDataService.GetUpgradeCardCostByIdItem(NextWeaponUpgradeItemId);
				_progressBar.Count = _dbDataService.GetCardsCountByUpgradeId(NextWeaponUpgradeId);
			}
			else
			{
				_progressBar.gameObject.SetActive(false);
			}
		}
		else
		{
			IsOpen = false;
			IsFound = false;
			_notFound.SetActive(true);
			_progressBar.gameObject.SetActive(false);
			_tankLevel.SetActive(false);
			int cardsCountByUpgradeId = _dbDataService.GetCardsCountByUpgradeId(CurrentWeaponUpgradeId);
			// Cards without ownership replace the not-found marker with progress toward the
			// current upgrade's cost, and the item counts as found, so it is not greyed below.
			if (cardsCountByUpgradeId > 0)
			{
				_progressBar.MaxCount = _dbDataService.GetUpgradeCardCostByIdItem(CurrentWeaponUpgradeItemId);
				_progressBar.Count = cardsCountByUpgradeId;
				_progressBar.gameObject.SetActive(true);
				_notFound.SetActive(false);
				IsFound = true;
			}
		}
		// The upgrade level is zero-based, so level 0 shows as 1.
		_tankLevelText.text = $"{CurrentWeaponUpgradeRecord.upgradeLevel + 1}";
		// SetRarity has to run before SetGreyscale, which tints the icon SetRarity selects.
		SetRarity();
		SetTankType();
		// Versus views keep unfound weapons in color.
		if (!IsFound && !IsVersus)
		{
			SetGreyscale();
		}
		// Clears the used overlay whenever data is set, so a reused item starts enabled.
		EnableItem();
		if (_cardsCountText != null)
		{
			_cardsCountText.text = string.Empty;
		}
	}

	/// <summary>
	/// Gives the rarity icon and weapon icon the grayscale material and a gray tint, and turns the
	/// rarity light gray, overwriting the color SetRarity set.
	/// </summary>
	public void SetGreyscale()
	{
		Image component = _rarityIcon.GetComponent<Image>();
		component.material = _graysclaeMaterial;
		component.color = Color.gray;
		_tankIcon.material = _graysclaeMaterial;
		_tankIcon.color = Color.gray;
		_rarityLight.color = Color.gray;
	}

	private void SetTankType()
	{
		_typeMTBIcon.SetActive(false);
		_typeLightIcon.SetActive(false);
		_typeTankDestoroyerIcon.SetActive(false);
	}

	/// <summary>
	/// Hides all four rarity icons, then shows only the one matching the rarity from the database
	/// and tints the light to match; a rarity with no case keeps the previously chosen icon.
	/// </summary>
	private void SetRarity()
	{
		_commonIcon.SetActive(false);
		_uncommonIcon.SetActive(false);
		_rareIcon.SetActive(false);
		_epicIcon.SetActive(false);
		WeaponRarity = _dbDataService.GetItemRarityByItemId(CurrentWeaponUpgradeItemId);
		switch (WeaponRarity)
		{
		case ItemRarity.Common:
			_rarityIcon = _commonIcon;
			_rarityLight.color = _commonColor;
			break;
		case ItemRarity.Uncommon:
			_rarityIcon = _uncommonIcon;
			_rarityLight.color = _uncommonColor;
			break;
		case ItemRarity.Rare:
			_rarityIcon = _rareIcon;
			_rarityLight.color = _rareColor;
			break;
		case ItemRarity.Epic:
			_rarityIcon = _epicIcon;
			_rarityLight.color = _epicColor;
			break;
		}
		_rarityIcon.SetActive(true);
	}

	public void SetDestroyed(bool value)
	{
		_destroyed.gameObject.SetActive(value);
	}

	public void OnButtonClick()
	{
		if (OnItemClick != null)
		{
			OnItemClick(WeaponRecord);
		}
	}

	/// <summary>
	/// Enable hides the used overlay, and Disable shows it.
	/// </summary>
	public void EnableItem()
	{
		_isUsed.SetActive(false);
	}

	public void DisableItem()
	{
		_isUsed.SetActive(true);
	}

	/// <summary>
	/// Hold timing runs only for open (owned) weapons and not while dragging. IsDrag is never set
	/// in this class, so following the finger starts only once another object sets it.
	/// </summary>
	private void Update()
	{
		if (_isPointerDown && !IsDrag && IsOpen)
		{
			// The finger is captured once and stays until FingerIndex is set back to -1 from
			// outside.
			if (FingerIndex == -1)
			{
				List<LeanFinger> fingers = LeanTouch.GetFingers();
				if (fingers != null && fingers.Count > 0)
				{
					FingerIndex = fingers[0].Index;
				}
			}
			_dragTime += Time.deltaTime;
			// The check is strictly greater than the threshold; clearing the press stops repeated
			// dispatches for the same hold.
			if (_dragTime > _startDragTime)
			{
				dispatch(NotificationType.StartTankItemDrag, this);
				_isPointerDown = false;
				_dragTime = 0f;
			}
		}
		if (IsDrag)
		{
			SetDragPosition();
		}
	}

	public void SetDragPosition()
	{
		// Moves the item to the captured finger's screen position; if that finger has lifted,
		// nothing matches and the item stays put.
		foreach (LeanFinger finger in LeanTouch.Fingers)
		{
			if (finger.Index == FingerIndex)
			{
				base.transform.position = finger.ScreenPosition;
			}
		}
	}

	/// <summary>
	/// Hides the progress, not-found and used overlays for a display-only card.
	/// </summary>
	public void SetOnlyView()
	{
		_progressBar.gameObject.SetActive(false);
		_notFound.SetActive(false);
		_isUsed.SetActive(false);
	}

	public void HideLevelLabel()
	{
		_tankLevel.gameObject.SetActive(false);
	}

	/// <summary>
	/// Writes the count with an x prefix, e.g. 3 becomes x3; InitData clears this text.
	/// </summary>
	public void SetCardsCount(int count)
	{
		if (_cardsCountText != null)
		{
			_cardsCountText.text = $"x{count}";
		}
	}
}
