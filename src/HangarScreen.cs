/*
 * Drives the hangar dialog: it builds a sorted list of weapon items from the database and shows
 * the player's equipped weapon in each slot. The player assigns a weapon to a slot by dragging a
 * list item onto it, or by tapping a slot while a pending upgrade id is set. Drag start and end
 * travel as notifications: a list item raises StartTankItemDrag, this class spawns a floating
 * copy, and a LeanTouch finger-up raises EndTankItemDrag, which drops the copy on the slot under
 * the finger and swaps slots if the weapon was already equipped. Each slot change dispatches
 * ChangePlayerTankForSlot, which redraws every slot label and greys out equipped list items. A
 * short tap on a slot with little finger movement opens the upgrade info dialog and closes this
 * one.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Lean.Touch;
using Notifications;
using UI;
using UnityEngine;
using UnityEngine.UI;
using SeltaRia.Attributes;
using SeltaRia.Core;

public class HangarScreen : BaseDialogController
{
    [SerializeField] private Transform _tankParamContainer;
    [SerializeField] private HangarTankParamItem _tankParamItemPrefab;
    [SerializeField] private Transform _tanksListContainer;
    [SerializeField] private HangarTanksListItem _tanksListItemPrefab;
    [SerializeField] private ScrollRect _tanksListScrollRect;
    [SerializeField] private HangarSlot[] _slots;

    [Inject]
    private IDBDataService _dbDataService;

    /// <summary>
    /// Floating copy of the list item being dragged; it is null when no drag is in progress, and
    /// that null check is how finger-up and drag-end tell a drop from a tap.
    /// </summary>
    private GameObject _dragableItem;
    /// <summary>
    /// Keyed so that iterating Values gives display order; DrawWeaponsList rebuilds it and
    /// UpdateItems walks it.
    /// </summary>
    private SortedList<int, HangarTanksListItem> _itemsList;
    private float _oldScrollPosition;

    [Inject]
    private IPlayerDataService _playerDataService;

    /// <summary>
    /// Sum of squared scaled finger deltas while a finger is down; reset when no fingers are
    /// reported and on every item click.
    /// </summary>
    private float _swipeDistance;
    /// <summary>
    /// A touch whose accumulated squared movement is at most this counts as a tap, not a swipe.
    /// </summary>
    private const float SwipeDeadZone = 15f;

    /// <summary>
    /// Time.time of the last slot assignment made by tapping; finger-ups within half a second of it
    /// are ignored, so the same touch is not also treated as a slot tap.
    /// </summary>
    private float _ignoreTankDrag;
    
    private bool _isInited;

    private int _slotClickCount;


    /// <summary>
    /// Order matters: the list must exist before UpdateView, because UpdateItems walks _itemsList.
    /// </summary>
    protected override void onAppInitialized()
    {
        base.onAppInitialized();

        DrawWeaponsList();

        UpdateView();

        dispatch(NotificationType.SitchToHangarCamera);

        subscribe(NotificationType.ChangePlayerTankForSlot, OnChangePlayerTankForSlot);
        subscribe(NotificationType.StartTankItemDrag, OnStartTankItemDrag);
        subscribe(NotificationType.EndTankItemDrag, OnEndTankItemDrag);
        subscribe(NotificationType.UpdateHangarItems, OnUpdateHangarItems);
        
        SetSlotsArrowVisible(false);

        LeanTouch.OnFingerUp += OnFingerUpHandler;

        // _slots must have at least as many entries as WeaponList, or indexing throws.
        for (int i = 0; i < _playerDataService.WeaponList.Count; i++)
        {
            _slots[i].OnSlotClick = OnSlotClick;
        }

        // A stored id of zero is normalised to -1, the value used here for no pending placement; a
        // positive id means a weapon is waiting to be put into a slot.
        if (_playerDataService.IdWeaponUpgradeToUse == 0)
        {
            _playerDataService.IdWeaponUpgradeToUse = -1;
        }
        
        OnUseInfoUpgrade();

        _isInited = true;
    }

    private void OnUpdateHangarItems(NotificationType notificationtype, object notificationparams)
    {
        DrawWeaponsList();
        UpdateView();

    }

    /// <summary>
    /// Looks up the record at that slot index; OnTankItemClick ignores a null record, so an empty
    /// slot does nothing.
    /// </summary>
    private void OnSlotClick(int slot)
    {
        WeaponRecord weaponRecord = _playerDataService.TankRecordsDataList[slot];
        OnTankItemClick(weaponRecord);
    }

    /// <summary>
    /// Arms one-shot placement mode: arrows mark the slots that do not already hold the pending
    /// weapon, and the finger-down handler stays attached until the next touch.
    /// </summary>
    private void OnUseInfoUpgrade()
    {
        if (_playerDataService.IdWeaponUpgradeToUse > 0)
        {
            SetSlotsArrowVisible(true, _playerDataService.IdWeaponUpgradeToUse);

            LeanTouch.OnFingerDown += OnFingerDownHandler;
        }
    }

    /// <summary>
    /// Handles the first touch after placement mode is armed. If it lands on a slot, the pending
    /// weapon goes there, and if that weapon was already in another slot the two slots swap. Any
    /// touch, inside a slot or not, ends the mode: arrows hide and the handler detaches itself.
    /// </summary>
    private void OnFingerDownHandler(LeanFinger finger)
    {
            Vector2 screenPosition = finger.ScreenPosition;

            for (int i = 0; i < _slots.Length; i++)
            {
                if (RectTransformUtility.RectangleContainsScreenPoint(_slots[i].GetComponent<RectTransform>(), screenPosition))
                {
                    if (_playerDataService.WeaponList.Contains(_playerDataService.IdWeaponUpgradeToUse))
                    {
                        // index is the slot already holding the pending weapon; e.g. WeaponList
                        // [5,7,9], pending 9, touched slot 0: slot 2 receives 5, then slot 0
                        // receives 9.
                        int index = _playerDataService.WeaponList.FindIndex(id => id == _playerDataService.IdWeaponUpgradeToUse);
                        
                        // WeaponList[i] is read before slot i is reassigned, so the displaced
                        // weapon goes into the slot the pending one leaves.
                        _playerDataService.SetPlayerWeaponToSlot(_playerDataService.WeaponList[i], index);
                        _playerDataService.SetPlayerWeaponToSlot(_playerDataService.IdWeaponUpgradeToUse, i);
                        dispatch(NotificationType.ChangePlayerTankForSlot, i);
                        dispatch(NotificationType.ChangePlayerTankForSlot, index);
                    }
                    else
                    {
                        _playerDataService.SetPlayerWeaponToSlot(_playerDataService.IdWeaponUpgradeToUse, i);
                        dispatch(NotificationType.ChangePlayerTankForSlot, i);
                    }

                    _ignoreTankDrag = Time.time;

                    _playerDataService.IdWeaponUpgradeToUse = -1;
                    break;
                }
            }
            
            SetSlotsArrowVisible(false);
            
            LeanTouch.OnFingerDown -= OnFingerDownHandler;

    }
    
    /// <summary>
    /// While a drag is active, only the finger that started it can drop it. With no drag, the
    /// finger-up is forwarded as a possible tap unless a tap placement happened less than 0.5 s
    /// ago.
    /// </summary>
    private void OnFingerUpHandler(LeanFinger finger)
    {
        if (_dragableItem != null)
        {
            if (finger.Index == _dragableItem.GetComponent<HangarTanksListItem>().FingerIndex)
            {
                dispatch(NotificationType.EndTankItemDrag, finger.ScreenPosition);
            }
        }
        else
        {
            if (Time.time - _ignoreTankDrag < 0.5f)
            {
                return;
            }
            
            dispatch(NotificationType.EndTankItemDrag, finger.ScreenPosition);
        }
    }

    private void OnEndTankItemDrag(NotificationType notificationtype, object notificationparams)
    {
        _slotClickCount++;
        
        // The notification parameter must be a boxed Vector2, or the cast throws.
        Vector2 screenPosition = (Vector2) notificationparams;

        if (_dragableItem != null)
        {
            // The scroll view disabled at drag start is re-enabled whether or not the drop hits a
            // slot.
            _tanksListScrollRect.enabled = true;
            for (int i = 0; i < _slots.Length; i++)
            {
                if (RectTransformUtility.RectangleContainsScreenPoint(_slots[i].GetComponent<RectTransform>(), screenPosition))
                {
                    int currentTankUpgradeId = _dragableItem.GetComponent<HangarTanksListItem>().CurrentWeaponUpgradeId;
                    
                    // Same swap rule as tap placement: an equipped weapon trades places with the
                    // target slot's weapon.
                    if (_playerDataService.WeaponList.Contains(currentTankUpgradeId))
                    {
                        int index = _playerDataService.WeaponList.FindIndex(id => id == currentTankUpgradeId);
                        
                        _playerDataService.SetPlayerWeaponToSlot(_playerDataService.WeaponList[i], index);
                        _playerDataService.SetPlayerWeaponToSlot(currentTankUpgradeId, i);
                        dispatch(NotificationType.ChangePlayerTankForSlot, i);
                        dispatch(NotificationType.ChangePlayerTankForSlot, index);
                    }
                    else
                    {
                        _playerDataService.SetPlayerWeaponToSlot(currentTankUpgradeId, i);
                        dispatch(NotificationType.ChangePlayerTankForSlot, i);
                    }

                    break;
                }
            }

            // The copy is destroyed even when dropped outside every slot, leaving assignments
            // unchanged.
            Destroy(_dragableItem);
            
            SetSlotsArrowVisible(false);
        }
        else if (_swipeDistance <= SwipeDeadZone && _playerDataService.IdWeaponUpgradeToUse == -1)
        {
            foreach (HangarSlot hangarSlot in _slots)
            {
                if(RectTransformUtility.RectangleContainsScreenPoint(hangarSlot.HitZone.GetComponent<RectTransform>(), screenPosition))
                {

                    WeaponRecord weaponRecord = _playerDataService.TankRecordsDataList[hangarSlot.SlotIndex];
                    OnTankItemClick(weaponRecord);
                    break;
                }
            }
        }
    }
    /// <summary>
    /// A new drag replaces any leftover floating copy. The copy is parented to this screen, scaled
    /// to 1.2, and takes over the source item's finger index, while the source gets -1.
    /// </summary>
    private void OnStartTankItemDrag(NotificationType notificationtype, object notificationparams)
    {
        if (_dragableItem != null)
        {
            Destroy(_dragableItem);
        }

        HangarTanksListItem oldTankItem = (HangarTanksListItem) notificationparams;

        HangarTanksListItem item = Instantiate(_tanksListItemPrefab, transform);
        item.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
        _dragableItem = item.gameObject;
        item.InitData(oldTankItem.WeaponRecord);
        item.SetDragPosition();
        item.IsDrag = true;
        item.FingerIndex = oldTankItem.FingerIndex;
        oldTankItem.FingerIndex = -1;
        
        // Arrows mark every slot not already holding the dragged weapon.
        SetSlotsArrowVisible(true, item.CurrentWeaponUpgradeId);
        
        
        _tanksListScrollRect.StopMovement();
        // Disabling the ScrollRect keeps the list from scrolling under the dragged copy.
        _tanksListScrollRect.enabled = false;
    }

    private void OnChangePlayerTankForSlot(NotificationType notificationtype, object notificationparams)
    {
        UpdateView();
    }

    /// <summary>
    /// Refreshes every slot's labels from the player's slot data, then greys out equipped items in
    /// the list.
    /// </summary>
    private void UpdateView()
    {
        UpdateWeaponsName();
        UpdateWeaponsLevel();
        UpdateWeaponsRarity();
        UpdateWeaponsType();
        UpdateWeaponsCardProgress();
        UpdateItems();
    }

    /// <summary>
    /// Rebuilds the list. Keys sort higher WeaponRarity values first, closed items are pushed
    /// further back by a factor of ten, and index keeps keys distinct; e.g. rarity value 2, open,
    /// index 3 gives (10-2)*1000+3 = 8003, and the same item closed gives 80003.
    /// </summary>
    private void DrawWeaponsList()
    {
        int index = 0;

        foreach (Transform item in _tanksListContainer)
        {
            Destroy(item.gameObject);
        }

        _itemsList = new SortedList<int, HangarTanksListItem>();

        List<WeaponRecord> tankList = _dbDataService.GetTankList();

        foreach (WeaponRecord item in tankList)
        {
            // Items are created under this screen and moved into the container afterwards in key
            // order, so their sibling order follows the sort.
            HangarTanksListItem tankItem = Instantiate(_tanksListItemPrefab, transform);
            tankItem.InitData(item);
            tankItem.OnItemClick = OnTankItemClick;

            int sortOrder = (10 - (int) tankItem.WeaponRarity) * 1000;

            if (!tankItem.IsOpen)
            {
                sortOrder *= 10;
            }
            
            int key = sortOrder + index;
            
            tankItem.name = tankItem.WeaponRarity + key.ToString();

            index++;
            
            _itemsList.Add(key, tankItem);
        }

        foreach (HangarTanksListItem itemsValue in _itemsList.Values)
        {
            Debug.Log(itemsValue.name);
            itemsValue.transform.parent = _tanksListContainer;
        }
    }

    /// <summary>
    /// Resets swipe tracking, then opens the upgrade info dialog for the record without a shroud,
    /// closes this screen and switches the camera.
    /// </summary>
    private void OnTankItemClick(WeaponRecord weaponRecord)
    {
        _swipeDistance = 0f;

        if (weaponRecord == null)
        {
            return;
        }

        dispatch(NotificationType.ShowDialog, 
            ShowDialogNotificationParams.Get(ViewName.InfoUpgradeScreen, DialogCreationOptions.NoShroud, weaponRecord));

        dispatch(NotificationType.CloseDialog,
            CloseDialogNotificationParams.Get(ViewName.HangarScreen, false));

        dispatch(NotificationType.SitchToInfoUpgradeCamera);
    }

    /// <summary>
    /// A slot with no record shows an empty name.
    /// </summary>
    public void UpdateWeaponsName()
    {
        for (int i = 0; i < _slots.Length; i++)
        {
            if (_playerDataService.TankRecordsDataList[i] == null)
            {
                _slots[i].SetWeaponName(string.Empty);
            }
            else
            {
                _slots[i].SetWeaponName(_playerDataService.TankRecordsDataList[i].weaponName);
            }
        }
    }

    /// <summary>
    /// Ids of zero or below mean an empty slot; levels display one-based, so upgradeLevel 0 shows
    /// as Level 1.
    /// </summary>
    private void UpdateWeaponsLevel()
    {
        for (int i = 0; i < _slots.Length; i++)
        {
            if (_playerDataService.WeaponList[i] <= 0)
            {
                _slots[i].SetTankLevel(string.Empty);
            }
            else
            {
                WeaponUpgradeRecord weaponUpgradeRecord =
                    _dbDataService.GetWeaponUpgradeRecordById(_playerDataService.WeaponList[i]);
                _slots[i].SetTankLevel(string.Format("Level {0}", weaponUpgradeRecord.upgradeLevel + 1));
            }
        }
    }

    /// <summary>
    /// Empty slots fall back to Common.
    /// </summary>
    private void UpdateWeaponsRarity()
    {
        for (int i = 0; i < _slots.Length; i++)
        {
            if (_playerDataService.WeaponList[i] <= 0)
            {
                _slots[i].SetWeaponRarity(ItemRarity.Common);
            }
            else
            {
                WeaponUpgradeRecord weaponUpgradeRecord =
                    _dbDataService.GetWeaponUpgradeRecordById(_playerDataService.WeaponList[i]);
                ItemRarity rarity = _dbDataService.GetItemRarityByItemId(weaponUpgradeRecord.idItem);
                _slots[i].SetWeaponRarity(rarity);
            }
        }
    }

    /// <summary>
    /// Empty slots fall back to Machinegun.
    /// </summary>
    private void UpdateWeaponsType()
    {
        for (int i = 0; i < _slots.Length; i++)
        {
            if (_playerDataService.WeaponList[i] <= 0)
            {
                _slots[i].SetWeaponType(GunType.Machinegun);
            }
            else
            {
                WeaponRecord weaponRecord = _dbDataService.GetWeaponRecordByUpgradeId(_playerDataService.WeaponList[i]);
                _slots[i].SetWeaponType(weaponRecord.WeaponType);
            }
        }
    }

    /// <summary>
    /// Shows cards owned against cards needed for the next upgrade; the bar hides for an empty slot
    /// or when no next upgrade exists.
    /// </summary>
    private void UpdateWeaponsCardProgress()
    {
        for (int i = 0; i < _slots.Length; i++)
        {
            if (_playerDataService.WeaponList[i] <= 0)
            {
                _slots[i].SetProgressVisible(false);
                continue;
            }

            WeaponUpgradeRecord nextWeaponUpgrade =
                _dbDataService.GetNextWeaponUpgradeByUpgradeId(_playerDataService.WeaponList[i]);

            if (nextWeaponUpgrade != null)
            {
                int cardCost = _dbDataService.GetUpgradeCardCostByIdItem(nextWeaponUpgrade.idItem);

                int playerCard = _dbDataService.GetCardsCountByUpgradeId(nextWeaponUpgrade.id);

                _slots[i].SetProgressVisible(true);

                _slots[i].SetCardsProgress(playerCard, cardCost);
            }
            else
            {
                _slots[i].SetProgressVisible(false);
            }
        }
    }

    /// <summary>
    /// Enables every item first, then disables each open item whose current upgrade id is equipped
    /// in any slot.
    /// </summary>
    private void UpdateItems()
    {
        foreach (HangarTanksListItem value in _itemsList.Values)
        {
            value.EnableItem();
        }
        
        foreach (HangarTanksListItem value in _itemsList.Values)
        {
            foreach (int weaponId in _playerDataService.WeaponList)
            {          
                if (value.IsOpen && value.CurrentWeaponUpgradeId == weaponId)
                {
                    value.DisableItem();
                }
            }
        }
    }

    /// <summary>
    /// With a positive upgradeId, sets the arrow on every slot not holding that id. With 0, only a
    /// hide call acts, hiding every arrow, while a show call changes nothing; negative ids change
    /// nothing.
    /// </summary>
    private void SetSlotsArrowVisible(bool visible, int upgradeId = 0)
    {
        for (int i = 0; i < _slots.Length; i++)
        {
            if ((_playerDataService.WeaponList[i] != upgradeId && upgradeId > 0) ||        
                (upgradeId == 0 && !visible))
            {

                _slots[i].SetArrowVisible(visible);
            }
        }
    }

       

    // Update is called once per frame
    private void Update()
    {
        
        // Adds this frame's squared scaled delta while fingers are reported, so a sliding finger
        // soon passes SwipeDeadZone; a null result resets the sum.
        List<LeanFinger> fingerList = LeanTouch.GetFingers(false, 1);

        if (fingerList != null)
        {
            _swipeDistance += LeanGesture.GetScaledDelta(fingerList).sqrMagnitude;
        }
        else
        {
            _swipeDistance = 0f;
        }
    }

    /// <summary>
    /// Detaches both static LeanTouch handlers so they no longer reach this destroyed screen, and
    /// clears any pending placement id.
    /// </summary>
    protected override void OnDestroy()
    {
        base.OnDestroy();

        LeanTouch.OnFingerDown -= OnFingerDownHandler;
        LeanTouch.OnFingerUp -= OnFingerUpHandler;

        _playerDataService.IdWeaponUpgradeToUse = -1;
    }
}
