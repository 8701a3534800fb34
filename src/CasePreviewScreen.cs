/*
 * Previews the chest in the slot whose index is passed as data, showing min–max ranges of cards
 * and money and choosing which unlock actions to offer. InitWithData reads the chest id from the
 * user's slot, looks up its record and per-pack ranges in the chest table, and sets up the
 * buttons. While the chest is counting down, a coroutine re-reads the unlock-now price every
 * second. The button handlers start the unlock timer, move its start 30 minutes earlier after an
 * ad, or buy an instant open that grants the chest's items through the player data service before
 * closing.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using SeltaRia.Attributes;
using SeltaRia.Core;

public class CasePreviewScreen : BaseDialogController
{
    [SerializeField] private GameObject _buttonAdGetNow;
    [SerializeField] private TextMeshProUGUI _cardsAmount;
    [SerializeField] private TextMeshProUGUI _commonCardsAmount;
    [SerializeField] private TextMeshProUGUI _rareCardsAmount;
    [SerializeField] private TextMeshProUGUI _epicCardsAmount;
    [SerializeField] private GameObject _commonCardsContainer;
    [SerializeField] private GameObject _rareCardsContainer;
    [SerializeField] private GameObject _epicCardsContainer;
    [SerializeField] private TextMeshProUGUI _moneyAmount;
    [Inject] private IPlayerDataService _playerDataService;
    [Inject] private IDBDataService _dbDataService;
    [SerializeField] private GameObject _startUnlockButton;
    [SerializeField] private GameObject _unlockNowButton;
    [SerializeField] private TextMeshProUGUI _headerText;
    [SerializeField] private TextMeshProUGUI _messageText;
    [SerializeField] private TextMeshProUGUI _priceText;
    [SerializeField] private Image _caseImage;
    [SerializeField] private Image _priceIconGold;
    [SerializeField] private Image _priceIconDollar;    
    
    /// <summary>
    /// Slot index of the previewed chest, taken from the dialog data.
    /// </summary>
    public int Index { get; set; }

    /// <summary>
    /// Price and currency set in InitWithData and by the refresh coroutine; OnUnlockNowButtonClick
    /// checks and charges exactly these.
    /// </summary>
    private int _unlockNowPrice;
    private MoneyType _unlockNowMoneyType;
    
    ChestRecord _chestRecord;

    public override void InitWithData(object data)
    {
        base.InitWithData(data);
        // The data must be a boxed int, or the cast throws.
        Index = (int) data;
        _buttonAdGetNow.SetActive(false);
        int idChest = UserDBManager.user.GetChestInSlot(Index);
        _chestRecord = DBManager.chestTable.GetRecordById<ChestRecord>(idChest);
        _caseImage.sprite = Resources.Load<Sprite>("Chests/" + _chestRecord.prefabName);
        _headerText.text = string.Format("OPEN {0}!", _chestRecord.name.ToUpper());
        
        MinMaxData packCommon = DBManager.chestTable.GetMinMaxDataFromChest(idChest, ChestPackTypes.CommonTank);
        MinMaxData packEpic = DBManager.chestTable.GetMinMaxDataFromChest(idChest, ChestPackTypes.EpicTank);
        MinMaxData packMoney = DBManager.chestTable.GetMinMaxDataFromChest(idChest, ChestPackTypes.Money);
        MinMaxData packRare = DBManager.chestTable.GetMinMaxDataFromChest(idChest, ChestPackTypes.RareTank);
        MinMaxData packUnknown = DBManager.chestTable.GetMinMaxDataFromChest(idChest, ChestPackTypes.Unknown);
        
        // The total counts only the tank packs and Unknown, not money. Example: common 2–4, rare
        // 1–1, epic and unknown 0 give "3-5".
        MinMaxData packAll = new MinMaxData();
        packAll.minCount = packCommon.minCount + packEpic.minCount + packRare.minCount + packUnknown.minCount;
        packAll.maxCount = packCommon.maxCount + packEpic.maxCount + packRare.maxCount + packUnknown.maxCount;
        
        // Every count starts at "0" with its container shown; the blocks below overwrite the text
        // or hide the container. Money has no container and stays "0" when empty.
        _moneyAmount.text = "0";
        _commonCardsAmount.text = "0";
        _rareCardsAmount.text = "0";
        _epicCardsAmount.text = "0";
        _commonCardsContainer.SetActive(true);
        _rareCardsContainer.SetActive(true);
        _epicCardsContainer.SetActive(true);
        
        if (!packMoney.IsZero())
        {
            // A range is shown as "min-max" only when min < max; otherwise only min, e.g. 5–5
            // shows "5".
            if (packMoney.minCount < packMoney.maxCount)
            {
                _moneyAmount.text = string.Format("{0}-{1}", packMoney.minCount, packMoney.maxCount);
            }else
                _moneyAmount.text = string.Format("{0}", packMoney.minCount);
        }

        if (!packCommon.IsZero())
        {
            if(packCommon.minCount < packCommon.maxCount)
                _commonCardsAmount.text = string.Format("{0}-{1}",packCommon.minCount, packCommon.maxCount);
            else
                _commonCardsAmount.text = string.Format("{0}", packCommon.minCount);
        }
        else
        {
            _commonCardsContainer.SetActive(false);
        }
        
        if (!packRare.IsZero())
        {
            if(packRare.minCount < packRare.maxCount)
                _rareCardsAmount.text = string.Format("{0}-{1}", packRare.minCount, packRare.maxCount);
            else
                _rareCardsAmount.text = string.Format("{0}", packRare.minCount);
        }
        else
        {
            _rareCardsContainer.SetActive(false);
        }
        
        if (!packEpic.IsZero())
        {
            if(packEpic.minCount < packEpic.maxCount)
                _epicCardsAmount.text = string.Format("{0}-{1}", packEpic.minCount, packEpic.maxCount);
            else
                _epicCardsAmount.text = string.Format("{0}", packEpic.minCount);
        }
        else
        {
            _epicCardsContainer.SetActive(false);
        }
        
        if (!packAll.IsZero())
        {
            if(packAll.minCount< packAll.maxCount)
                _cardsAmount.text = string.Format("{0}-{1}", packAll.minCount, packAll.maxCount);
            else
                _cardsAmount.text = string.Format("{0}", packAll.minCount);
            
        }
        else
        {
            _cardsAmount.text = "0";
        }
        double timerLeft = UserDBManager.user.GetChestTimerInSlot(Index);
        bool readySlot = UserDBManager.user.IsChestReadyInSlot(Index);
        // A ready slot closes the dialog, but the setup below still runs.
        if (readySlot)
        {
            OnCloseButtonClick();
        }

        bool anotherChestInTime = false;
        
        // Looks for any other slot whose unlock timer is running.
        for (int i = 0; i < UserTable.ChestSlotCount; i++)
        {
            if (i != Index)
            {
                double timer  = UserDBManager.user.GetChestTimerInSlot(i);
                // The cast truncates, so a timer under one second counts as not running.
                if ((int)timer > 0)
                {
                    anotherChestInTime = true;
                    break;
                }
            }
        }
        
        _messageText.gameObject.SetActive(false); 
        _startUnlockButton.SetActive(false);
        _unlockNowButton.SetActive(false);
        
        // While another chest is counting down, only unlock-now is offered, priced by the chest's
        // own cost rather than the slot cost.
        if (anotherChestInTime)
        {
            _messageText.gameObject.SetActive(true); 
            _unlockNowButton.SetActive(true);
            DBManager.chestTable.GetChestCost(idChest, out _unlockNowMoneyType, out _unlockNowPrice);
        }
        else
        {
            // A zero timer means unlocking has not started; a positive one offers unlock-now, the
            // ad button when an ad is ready, and a price re-read every second.
            if ((int)timerLeft == 0)
            {
                _startUnlockButton.SetActive(true);
            }

            if ((int)timerLeft > 0)
            {
                _unlockNowButton.SetActive(true);
                _buttonAdGetNow.SetActive(UnityAds.Instance.CaseOpenspeedupReady);
                DBManager.chestTable.GetChestCostInSlot(Index, out _unlockNowMoneyType, out _unlockNowPrice);
                StartCoroutine(UpdateUnlockNowPriceCo());
            }
        }
        
        // Coins show the dollar icon and Gems the gold one.
        _priceIconDollar.gameObject.SetActive(_unlockNowMoneyType == MoneyType.Coins);
        _priceIconGold.gameObject.SetActive(_unlockNowMoneyType == MoneyType.Gems);
        _priceText.text = _unlockNowPrice.ToString();
    }

    /// <summary>
    /// Loops until the coroutine is stopped together with this object.
    /// </summary>
    IEnumerator UpdateUnlockNowPriceCo()
    {
        while(true)
        {
            yield return new  WaitForSeconds(1);
            DBManager.chestTable.GetChestCostInSlot(Index, out _unlockNowMoneyType, out _unlockNowPrice);
            _priceText.text = _unlockNowPrice.ToString();
        }
    }
    
    public void OnCloseButtonClick(bool instant = false)
    {
        StartCoroutine(close(instant));
    }

    public void AdGetNow()
    {
        UserRecord user = UserDBManager.user.Current;
        // Moves the slot's open start time 30 minutes earlier; an index outside 0–3 changes
        // nothing, but the user is still saved.
        int minutes = -30;
        switch (Index)
        {
            default:
                break;
            case 0:
                user.idChestStartOpenTimeSlot0 = user.idChestStartOpenTimeSlot0.AddMinutes(minutes);
                break;
            case 1:
                user.idChestStartOpenTimeSlot1 = user.idChestStartOpenTimeSlot1.AddMinutes(minutes);
                break;
            case 2:
                user.idChestStartOpenTimeSlot2 = user.idChestStartOpenTimeSlot2.AddMinutes(minutes);
                break;
            case 3:
                user.idChestStartOpenTimeSlot3 = user.idChestStartOpenTimeSlot3.AddMinutes(minutes);
                break;
        }
        
        user.Save();
        OnCloseButtonClick();
        UnityAds.Instance.CaseOpenspeedup();
    }
    
    public void OnStartUnlockButtonClick()
    {
        UserDBManager.user.StartOpenChestInSlot(Index);
        dispatch(NotificationType.UpdateCaseSlots);
        OnCloseButtonClick();
    }

    public void OnUnlockNowButtonClick()
    {
        // Without enough money nothing happens and the dialog stays open.
        if (UserDBManager.user.HasMoney(_unlockNowMoneyType, _unlockNowPrice))
        {
            bool success = false;
            success = UserDBManager.user.BuyItem(_chestRecord.idItem,_unlockNowPrice,0,_unlockNowMoneyType,1);
            
            if (success)
            {
                // Items with idItem > 0 go to the inventory; all others are added as currency of
                // their moneyType.
                var items = UserDBManager.user.GetItemsFromChestInSlot(Index);
                
                _playerDataService.BoxOpenRewardList = items;
                // The reward list is stored for later display, and the new-tank list is cleared.
                _playerDataService.BoxOpenNewTanksList.Clear();
                
                foreach (var itemData in items)
                {
                    if (itemData.idItem > 0)
                    {
                        _playerDataService.AddItemToInventory(itemData.idItem, itemData.count);
                    }
                    else
                    {
                        _playerDataService.AddResource(itemData.moneyType, itemData.count);
                    }
                }
                dispatch(NotificationType.OpenContainerFromLobby,_chestRecord);
                // Closes instantly after dispatching the opened chest.
                OnCloseButtonClick(true);
            }
        }
        else
        {
            return;
        }
    }
}
