/*
 * Runs the shop dialog, which has three tabs: tanks, chests and bank. The selected tab is stored
 * in the player data service, not in this object. InitTabs resets every tab and then activates and
 * redraws only the chosen one. The tanks tab lists timed deal slots that are regenerated when
 * their cooldown runs out; this is checked when drawing and every frame in Update. A single slot
 * can also be rerolled after a finished ad. The chests tab offers four rank-based chests, the
 * first one free, and paid chests open ShopCasePreviewScreen. The bank tab lists in-app products
 * the store can resolve, plus gem exchange items. In-app purchases block the UI until the store
 * calls back with success or error.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UI.Dialogs;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using SeltaRia;
using SeltaRia.Attributes;
using SeltaRia.Core;
using SeltaRia.Game;
using SeltaRia.Native;
using IStoreService = SeltaRia.Native.IStoreService;
using Object = UnityEngine.Object;
public class ShopScreen : BaseDialogController
{
    [Inject] private IAPProductsSettings _iapProductsSettings;
    [Inject] private IStoreService _storeService;
    [Inject] private IPlayerDataService _playerDataService;
    [Inject] private GameSettings _gameSettings;
    
    [Header("Tanks Tab")]
    [SerializeField] private Button _tanksTabMenuButton;
    [SerializeField] private GameObject _tanksTabMenuDisabled;
    [SerializeField] private GameObject _tanksTab;
    [SerializeField] private Transform _tanksTabContainer;

    [Header("Chests Tab")]
    [SerializeField] private Button _chestsTabMenuButton;
    [SerializeField] private GameObject _chestsTabMenuDisabled;
    [SerializeField] private GameObject _chestsTab;
    [SerializeField] private Transform _chestTabContainer;

    [Header("Bank Tab")]
    [SerializeField] private Button _bankTabMenuButton;
    [SerializeField] private GameObject _bankTabMenuDisabled;
    [SerializeField] private GameObject _bankTab;
    [SerializeField] private Transform _bankTabContainer;

    
    [Header("Prefabs")]
    [SerializeField] private IAPShopItem _iapShopItemPrefab;
    [SerializeField] private BankShopItem _bankShopItemPrefab;
    [SerializeField] private TankShopItem _tankShopItemPrefab;
    [SerializeField] private CaseShopItem _chestShopItemPrefab;

    [SerializeField] private TextMeshProUGUI _tanksTabNextTimer;

    /// <summary>
    /// Reading and writing go through the player data service, so the dialog reopens on the last
    /// tab used.
    /// </summary>
    private ShopTab CurrentTab
    {
        get => _playerDataService.ShopTab;
        set => _playerDataService.ShopTab = value;
    }

    public override void InitWithData(object data)
    {
        base.InitWithData(data);
        // When data is given it must be an object[] whose first element is a ShopTab; null keeps
        // the stored tab.
        if (data != null)
        {
            object[] dataArray = (object[]) data;
            CurrentTab = (ShopTab)dataArray[0];
        }

        InitTabs();
    }

    private void InitTabs()
    {
        // All three tabs are first reset to unselected, so only the case below ends up selected. A
        // tab value outside the three cases leaves every tab hidden.
        _tanksTabMenuButton.interactable = true;
        _tanksTabMenuDisabled.SetActive(false);
        _tanksTab.SetActive(false);

        _chestsTabMenuButton.interactable = true;
        _chestsTabMenuDisabled.SetActive(false);
        _chestsTab.SetActive(false);

        _bankTabMenuButton.interactable = true;
        _bankTabMenuDisabled.SetActive(false);
        _bankTab.SetActive(false);


        switch (CurrentTab)
        {
            case ShopTab.Tanks:
                _tanksTabMenuButton.interactable = false;
                _tanksTabMenuDisabled.SetActive(true);
                _tanksTab.SetActive(true);
                DrawTanksTab();
                break;
            case ShopTab.Chests:
                _chestsTabMenuButton.interactable = false;
                _chestsTabMenuDisabled.SetActive(true);
                _chestsTab.SetActive(true);
                DrawCasesTab();
                break;
            case ShopTab.Bank:
                _bankTabMenuButton.interactable = false;
                _bankTabMenuDisabled.SetActive(true);
                _bankTab.SetActive(true);
                DrawBankTab();
                break;
        }
    }
    
    /// <summary>
    /// Zero-based index of the slot waiting for an ad result; -1 means no reroll is pending.
    /// </summary>
    private int _unlockSlotAd = -1;
    private void AdResult(ShowResult showResult)
    {
        // The handler removes itself on any result, so one ad can trigger at most one reroll.
        UnityAds.Instance.AdResult -= AdResult;
        // Only a finished ad with a pending slot rerolls it; a skipped or failed ad leaves the
        // slot unchanged.
        if (showResult == ShowResult.Finished && _unlockSlotAd >=0)
        {
            var listsofTanks = new List<int>();
            var slot = DBManager.chestPlayerRankTable.GetRandomShopSlotItem(_gameSettings.shopTankGenerationSetting, _gameSettings.shopTankSlotSettings[_unlockSlotAd], UserDBManager.user.Current.playerRank.GetValue(), listsofTanks);
            // Slot settings are indexed from zero but slot records from one. For example, clicking
            // slot 2 stores index 1, uses shopTankSlotSettings[1] and rewrites record 2.
            var newUserTankSlot = UserDBManager.userTankShopSlotTable.GetRecordById<UserTankShopSlotRecord>(_unlockSlotAd+1);
            newUserTankSlot.idItem = new SafeInt(slot.idItem);
            newUserTankSlot.count = new SafeInt(slot.count);
            newUserTankSlot.totalPrice = new SafeInt(slot.totalPrice);
            newUserTankSlot.MoneyType = slot.moneyType;
            newUserTankSlot.buyed = false;
            newUserTankSlot.Save();
            _unlockSlotAd = -1;
            UnityAds.Instance.LastShowWeaponShop = 0;
            DrawTanksTab();
        }
    }
    
    private void GetSlotNow(int indexSlot)
    {
        // Removing before adding keeps repeated clicks from stacking duplicate handlers on the ad
        // event.
        UnityAds.Instance.AdResult -= AdResult;
        UnityAds.Instance.AdResult += AdResult;
        UnityAds.Instance.WeaponShop();
        _unlockSlotAd = indexSlot - 1;
    }
    
    private void DrawTanksTab()
    {
        // Unity's Destroy takes effect at the end of the frame, so destroying children while
        // iterating the container does not disturb the loop.
        foreach (Transform view in _tanksTabContainer)
        {
            Destroy(view.gameObject);
        }
        
        // If the regeneration interval has passed since the last generation date, every slot is
        // regenerated before the views are built.
        var shopCDDelta = DateTime.UtcNow - UserDBManager.user.Current.shopTankSlotsGenerationDate;
        if (shopCDDelta.TotalSeconds > _gameSettings.shopTankSlotUpdateTimeInSeconds)
        {
             UserDBManager.userTankShopSlotTable
                .GenerateAllSlots(_gameSettings);
        }

        // Slot records use ids 1 through SlotCount; a missing record is skipped and creates no
        // view.
        for (int i = 1; i <= UserTankShopSlotTable.SlotCount; i++)
        {
             var record = UserDBManager.userTankShopSlotTable.GetRecordById<UserTankShopSlotRecord>(i);
             if (record == null)
             {
                 continue;
             }
             var tankShopItem = Instantiate(_tankShopItemPrefab, _tanksTabContainer);
             tankShopItem.OnBuyItem = OnTankBuyItem;
             // The one-based loop index is passed as the slot number and comes back through
             // GetSlotNow, which converts it to zero-based.
             tankShopItem.InitWithData(record, i);
             tankShopItem.GetNowClicked = GetSlotNow;
            
        }
    }

    private void OnTankBuyItem(TankShopItem item)
    {
        // Affordability is checked only for coins and gems; any other money type goes straight to
        // BuySlot.
        if(item.UserTankShopSlotRecord.MoneyType == MoneyType.Coins && !_playerDataService.IsEnoughCoins(item.UserTankShopSlotRecord.totalPrice.GetValue())){
            return;
        }
        if(item.UserTankShopSlotRecord.MoneyType == MoneyType.Gems && !_playerDataService.IsEnoughGems(item.UserTankShopSlotRecord.totalPrice.GetValue())){
            return;
        }

        // An alert is shown only on success, but the tab is redrawn either way so the slot views
        // reflect the stored state.
        bool result = UserDBManager.userTankShopSlotTable.BuySlot(item.Slot);
        if (result)
        {
            Notifications.ShowAlertNotificationParams data = new Notifications.ShowAlertNotificationParams()
            {
                TitleAlignment = TextAnchor.MiddleCenter,
                BodyAlignment = TextAnchor.MiddleCenter,
                AlertType = AlertDialogType.Ok,
                Title = "Shop",
                Body = "Purchasing operation complette",
                PositiveButtonText = "OK"
            };
            dispatch(NotificationType.ShowAlert, data);
        }
        DrawTanksTab();
    }

    private void DrawCasesTab()
    {
        foreach (Transform view in _chestTabContainer)
        {
            Destroy(view.gameObject);
        }
        // The four chest ids come from the rank record matching the player's current rank.
        PlayerRankRecord playerRankRecord = DBManager.playerRankTable.GetRecordById<PlayerRankRecord>(_playerDataService.Rank);
        
        // Only the first chest of the rank is offered free.
        AddChestShopItem(playerRankRecord.idChestShop1, true);
        AddChestShopItem(playerRankRecord.idChestShop2);
        AddChestShopItem(playerRankRecord.idChestShop3);
        AddChestShopItem(playerRankRecord.idChestShop4);
    }

    private void AddChestShopItem(int chestId, bool isFree = false)
    {
        var chestItem = Instantiate(_chestShopItemPrefab, _chestTabContainer);
        chestItem.OnBuyItem = OnChestBuyItem;
        chestItem.InitWithData(chestId, isFree);
    }

    private void OnChestBuyItem(CaseShopItem item)
    {
        // Free chests are credited at once; a paid chest opens the preview dialog with its int
        // chest id as payload, which is the type that dialog casts to.
        if (item.IsFree)
        {
            GetFreeChest(item);
        }
        else
        {
            dispatch(NotificationType.ShowDialog, Notifications.ShowDialogNotificationParams.Get(
                ViewName.ShopCasePreviewScreen,
                UI.DialogCreationOptions.None,
                item.ChestId));
        }
    }

    private void GetFreeChest(CaseShopItem item)
    {
        // The contents are credited the same way as in the paid preview dialog: items by positive
        // id, everything else as currency.
        List<ItemData> chestItems = UserDBManager.user.GetItemsFromFreeChest(item.ChestId);
        _playerDataService.BoxOpenRewardList = chestItems;
        _playerDataService.BoxOpenNewTanksList.Clear();
        foreach (var chestItem in chestItems)
        {
            if (chestItem.idItem > 0)
            {
                _playerDataService.AddItemToInventory(chestItem.idItem, chestItem.count);
            }
            else
            {
                _playerDataService.AddResource(chestItem.moneyType, chestItem.count );
            }

        }
        dispatch(NotificationType.OpenContainerFromShop, item.ChestRecord);
    }

    private void DrawBankTab()
    {
        foreach (Transform view in _bankTabContainer)
        {
            Destroy(view.gameObject);
        }

        // In-app products the store service cannot resolve are left out; exchange products are
        // always listed.
        foreach (var iapProduct in _iapProductsSettings.IAPProductsList)
        {
            Product product = _storeService.GetProductById(iapProduct.ProductId);
            if (product != null)
            {
                var iapShopItem = Instantiate(_iapShopItemPrefab, _bankTabContainer);
                iapShopItem.OnBuyItem = OnIAPBuyItem;
                iapShopItem.InitWithData(iapProduct, product);
            }
        }

        foreach (var exchangeProduct in _iapProductsSettings.ExchangeProductsList)
        {
            var bankShopItem = Instantiate(_bankShopItemPrefab, _bankTabContainer);
            bankShopItem.OnBuyItem = OnBankBuyItem;
            bankShopItem.InitWithData(exchangeProduct);
        }
    }

    private void OnBankBuyItem(BankShopItem item)
    {
        // Exchange items are priced in gems, from the item record's cost; BuyItem gets only the
        // item id.
        if(!_playerDataService.IsEnoughGems(item.ItemRecord.cost.GetValue())){
            return;
        }
        bool result = UserDBManager.user.BuyItem(item.ItemRecord.id);
        if (result)
        {
            Notifications.ShowAlertNotificationParams data = new Notifications.ShowAlertNotificationParams()
            {
                TitleAlignment = TextAnchor.MiddleCenter,
                BodyAlignment = TextAnchor.MiddleCenter,
                AlertType = AlertDialogType.Ok,
                Title = "Shop",
                Body = "Purchasing operation complette",
                PositiveButtonText = "OK"
            };
            dispatch(NotificationType.ShowAlert, data);
        }
    }

    private void OnIAPBuyItem(string productId)
    {
        // The blocking operation started here is ended in both the success and the error callback.
        startBlockingOperation("Start Buy product " + productId);
        _storeService.BuyProduct(productId, OnIAPBuyCompleteHandler, OnIAPBuyErrorHandler);
    }

    private void OnIAPBuyCompleteHandler(string productId)
    {
        endBlockingOperation("End Buy product " + productId);
        Notifications.ShowAlertNotificationParams data = new Notifications.ShowAlertNotificationParams()
        {
            TitleAlignment = TextAnchor.MiddleCenter,
            BodyAlignment = TextAnchor.MiddleCenter,
            AlertType = AlertDialogType.Ok,
            Title = "Shop",
            Body = "Purchasing operation complette",
            PositiveButtonText = "OK"
        };
        dispatch(NotificationType.ShowAlert, data);
        // The alert is dispatched first; the resource and amount credited come from the product
        // settings, not from the store.
        var iapProduct = _iapProductsSettings.GetIAPProductById(productId);
        _playerDataService.AddResource(iapProduct.MoneyType, iapProduct.Count);
        Product product = _storeService.GetProductById(iapProduct.ProductId);
        if (product != null)
        {
            // Revenue is reported only when the product can still be looked up, using its price.
            MetricController.instance.Revenue(productId,1, (float)product.metadata.localizedPrice);
        }
    }
    
    private void OnIAPBuyErrorHandler(string productId)
    {
        endBlockingOperation("End Buy product " + productId);
        Notifications.ShowAlertNotificationParams data = new Notifications.ShowAlertNotificationParams()
        {
            TitleAlignment = TextAnchor.MiddleCenter,
            BodyAlignment = TextAnchor.MiddleCenter,
            AlertType = AlertDialogType.Ok,
            Title = "Shop",
            Body = "Purchasing Error",
            PositiveButtonText = "OK"
        };
        dispatch(NotificationType.ShowAlert, data);
    }

    protected override void onAppInitialized()
    {
        base.onAppInitialized();
        // The coroutine waits one frame before dispatching SwitchToShop.
        StartCoroutine(SwitchToShopCo());
    }

    private IEnumerator SwitchToShopCo()
    {
        yield return null;
        dispatch(NotificationType.SwitchToShop, null);
    }

    private void Update()
    {
        // Only the tanks tab has a countdown, so the per-frame work is skipped on the other tabs.
        if (CurrentTab != ShopTab.Tanks)
        {
            return;
        }
        var shopCDDelta = DateTime.UtcNow - UserDBManager.user.Current.shopTankSlotsGenerationDate;
        // This repeats the cooldown check from DrawTanksTab so slots also refresh while the dialog
        // stays open.
        if (shopCDDelta.TotalSeconds > _gameSettings.shopTankSlotUpdateTimeInSeconds)
        {
            UserDBManager.userTankShopSlotTable
                .GenerateAllSlots(_gameSettings);
            DrawTanksTab();
        }

        // Remaining time is generation date plus interval minus now. For example, generated at
        // 10:00 with a 3600 s interval and now 10:15:30 gives 00:44:30. Only the hours, minutes
        // and seconds parts are printed, so whole days are not shown.
        var tick = UserDBManager.user.Current.shopTankSlotsGenerationDate
            .AddSeconds(_gameSettings.shopTankSlotUpdateTimeInSeconds) - DateTime.UtcNow;
        _tanksTabNextTimer.text = $"Next Deal In {tick.Hours:D2}:{tick.Minutes:D2}:{tick.Seconds:D2}";
    }
    
    public void OnTabButtonClick(int tab)
    {
        // The int from the UI button is cast directly to ShopTab, then every tab is reset and
        // redrawn.
        CurrentTab = (ShopTab) tab;
        InitTabs();
    }
}
