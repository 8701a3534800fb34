/*
 * Builds a preview dialog for one shop chest and sells it for gems. InitWithData takes a chest id
 * and looks up the chest record and its linked item record. It loads the chest image, shows a
 * min–max range for money and each card tier, and shows the summed card range. It then sets the
 * price from the item's cost. OnUnlockNowButtonClick depends on the chest record, id and price
 * stored by InitWithData, so that must run first. On a successful purchase it rolls the chest
 * contents, credits them to the player, logs the purchase, asks for the opening view and closes
 * the dialog.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using SeltaRia;
using SeltaRia.Attributes;
using SeltaRia.Core;

public class ShopCasePreviewScreen : BaseDialogController
{
    [SerializeField] private TextMeshProUGUI _cardsAmount;
    [SerializeField] private TextMeshProUGUI  _commonCardsAmount;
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

    private int _unlockNowPrice = 0;
    private MoneyType _unlockNowMoneyType;
    
    private ChestRecord _chestRecord;
    private ItemRecord _itemRecord;
    public int ChestId { get; set; }
    
    
    public override void InitWithData(object data)
    {
        base.InitWithData(data);
        
        // The payload must be a boxed int; unboxing any other type throws InvalidCastException.
        ChestId = (int) data;
        
        _chestRecord = DBManager.chestTable.GetRecordById<ChestRecord>(ChestId);
        // The chest's idItem points to the item record whose cost later becomes the gem price of
        // opening it now.
        _itemRecord = DBManager.itemTable.GetRecordById<ItemRecord>(_chestRecord.idItem);

        // The sprite path is "Chests/" plus the chest's prefabName; Resources.Load returns null
        // when nothing is at that path, leaving the image without a sprite.
        _caseImage.sprite = Resources.Load<Sprite>("Chests/" + _chestRecord.prefabName);
        
        _headerText.text = $"OPEN {_chestRecord.name.ToUpper()}!";

        // Each call yields a min/max pair for one pack type; the Unknown pair has no row of its
        // own and only feeds the total below.
        var common = DBManager.chestTable.GetMinMaxDataFromChest(ChestId, ChestPackTypes.CommonTank);
        var epic = DBManager.chestTable.GetMinMaxDataFromChest(ChestId, ChestPackTypes.EpicTank);
        var money = DBManager.chestTable.GetMinMaxDataFromChest(ChestId, ChestPackTypes.Money);
        var rare = DBManager.chestTable.GetMinMaxDataFromChest(ChestId, ChestPackTypes.RareTank);
        var unknown = DBManager.chestTable.GetMinMaxDataFromChest(ChestId, ChestPackTypes.Unknown);

        // Every amount and tier is reset first so a reused dialog never shows a range from the
        // previous chest, nor hides a tier that chest lacked.
        _moneyAmount.text = "0";
        _commonCardsAmount.text = "0";
        _rareCardsAmount.text = "0";
        _epicCardsAmount.text = "0";
        _commonCardsContainer.SetActive(true);
        _rareCardsContainer.SetActive(true);
        _epicCardsContainer.SetActive(true);
        
        // Money has no container to hide, so a chest without money keeps the "0" set above.
        if (!money.IsZero())
        {
            _moneyAmount.text = $"{money.minCount}-{money.maxCount}";
        }

        // A tier with a non-zero range shows "min-max", for example "2-5"; a zero tier hides its
        // whole container instead of showing 0.
        if (!common.IsZero())
        {
            _commonCardsAmount.text = $"{common.minCount}-{common.maxCount}";
        }
        else
        {
            _commonCardsContainer.SetActive(false);
        }

        if (!rare.IsZero())
        {
            _rareCardsAmount.text = $"{rare.minCount}-{rare.maxCount}";
        }
        else
        {
            _rareCardsContainer.SetActive(false);
        }

        if (!epic.IsZero())
        {
            _epicCardsAmount.text = $"{epic.minCount}-{epic.maxCount}";
        }
        else
        {
            _epicCardsContainer.SetActive(false);
        }

        // The card total adds all four card pack types, including Unknown, and leaves money out.
        // For example common 2-4, rare 1-2, epic 0-0 and unknown 1-1 give "4-7".
        int totalMin = common.minCount + rare.minCount + epic.minCount + unknown.minCount;
        int totalMax = common.maxCount + rare.maxCount + epic.maxCount + unknown.maxCount;

        _cardsAmount.text = $"{totalMin}-{totalMax}";

        // Only a completely empty range is shortened to "0"; a range such as 0-3 still shows as
        // "0-3".
        if (totalMin == 0 && totalMax == 0)
        {
            _cardsAmount.text = "0";
        }


        // The dialog always shows the pay-now path: the timed-unlock button is hidden, the price
        // comes from the item cost and the currency is fixed to gems.
        _messageText.gameObject.SetActive(false);
        _startUnlockButton.SetActive(false);
        _unlockNowButton.SetActive(true);
        _unlockNowPrice = _itemRecord.cost.GetValue();
        _unlockNowMoneyType = MoneyType.Gems;
        _priceText.text = $"{_unlockNowPrice}";
    }

    public void OnCloseButtonClick(bool instant = false)
    {
        StartCoroutine(close(instant));
    }
    
    public void OnUnlockNowButtonClick()
    {
        // The check uses the price stored by InitWithData and returns silently when the player is
        // short, with no message.
        if(!_playerDataService.IsEnoughGems(_unlockNowPrice)){
            return;
        }

        // Only a successful BuyItem leads to rolling and crediting the chest; a false result
        // leaves the dialog open and grants nothing.
        bool result = UserDBManager.user.BuyItem(_chestRecord.idItem, _unlockNowPrice, 0, _unlockNowMoneyType, 1);
        if (result)
        {
            List<ItemData> chestItems = DBManager.chestTable.GetChestItems(ChestId);
            // The reward list is replaced and the new-tanks list is cleared before any item is
            // credited.
            _playerDataService.BoxOpenRewardList = chestItems;
            _playerDataService.BoxOpenNewTanksList.Clear();
            foreach (var item in chestItems)
            {
                // A positive idItem is an inventory item; an id of zero or below is treated as
                // currency and credited by its moneyType.
                if (item.idItem > 0)
                {
                    _playerDataService.AddItemToInventory(item.idItem, item.count);
                }
                else
                {
                    _playerDataService.AddResource(item.moneyType, item.count );
                }

            }

            MetricController.instance.BuyChestInShop(_chestRecord.name);
            dispatch(NotificationType.OpenContainerFromShop, _chestRecord);
            // The dialog closes instantly, after the opening notification has been dispatched.
            OnCloseButtonClick(true);
        }
    }
}
