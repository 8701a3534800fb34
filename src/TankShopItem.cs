/*
 * Shows one slot of the weapon card shop. Buy and "get now" clicks go to the OnBuyItem and
 * GetNowClicked callbacks, which receive the item or its slot index. InitWithData shows a locked
 * slot with the rank that opens it when there is no record or the item id is not positive.
 * Otherwise it fills the icon, name, count, price, currency and rarity colour from the weapon
 * tables. A bought slot hides the buy button and offers "get now" only while the ad service
 * reports the weapon shop ad ready.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using SeltaRia.Attributes;
using SeltaRia.Core;
using SeltaRia.Game;

public class TankShopItem : DIBehaviour
{
    [SerializeField]
    private GameObject _additionHolder;
    [SerializeField]
    private GameObject _tankInfoHolder;
    [SerializeField]
    private TextMeshProUGUI _additionText;
    [SerializeField]
    private TextMeshProUGUI _rankUnlockText;

    [SerializeField]
    public Button _buyButton;
    [SerializeField]
    public GameObject _getNowButton;
    [SerializeField]
    public float _itemBuyedAlpha = 0.5f;

    [SerializeField]
    public GameObject _buyedHolder;
    [SerializeField]
    private GameObject _coinsIcon;
    [SerializeField]
    public Color _commonColor;
    [SerializeField]
    private TextMeshProUGUI _countText;

    [SerializeField]
    public Color _epicColor;

    [SerializeField]
    private GameObject _gemsIcon;

    [SerializeField]
    private Image _iconHolder;

    [SerializeField]
    public CanvasGroup _itemCanvasGroup;

    [SerializeField]
    private TextMeshProUGUI _nameText;

    [SerializeField]
    private TextMeshProUGUI _priceText;

    [SerializeField]
    public Color _rareColor;

    [SerializeField]
    public Image _rarityLight;

    [SerializeField]
    private GameObject _typeLightIcon;

    [SerializeField]
    private GameObject _typeMTBIcon;

    [SerializeField]
    private GameObject _typeTankDestoroyerIcon;

    [SerializeField]
    public Color _uncommonColor;

    /// <summary>
    /// OnBuyItem receives this item; GetNowClicked receives only the Slot index.
    /// </summary>
    public System.Action<TankShopItem> OnBuyItem;
    public Action<int> GetNowClicked;

    [Inject]
    private IDBDataService _dbDataService;

    private GameObject _typeIcon;

    private int _idItem;

    public int Slot { get; set; }


    public UserTankShopSlotRecord UserTankShopSlotRecord { get; set; }

    internal void InitWithData(UserTankShopSlotRecord userTankShopSlotRecord, int slot)
    {
        // A missing record or a non-positive item id means the slot has no card yet, so every
        // control is hidden.
        if (userTankShopSlotRecord == null || userTankShopSlotRecord.idItem.GetValue() <= 0)
        {
            _tankInfoHolder.SetActive(false);

            _buyButton.gameObject.SetActive(false);

            _getNowButton.SetActive(false);

            _buyedHolder.SetActive(false);

            // The unlock rank is looked up by slot index in the player rank table.
            _rankUnlockText.text = string.Format("UNLOCKS AT:\nRANK {0}", DBManager.playerRankTable.GetRankWhenWeaponCardSlotOpen(slot));

            return;
        }
        else
        {
            _rankUnlockText.text = string.Empty;
        }

        UserTankShopSlotRecord = userTankShopSlotRecord;
        Slot = slot;

        _idItem = UserTankShopSlotRecord.idItem.GetValue();

        WeaponRecord weaponRecord = DBManager.weaponTable.GetRecordByItemId(_idItem);
        WeaponUpgradeRecord weaponUpgradeRecord = DBManager.weaponUpgradeTable.GetCurrentWeaponUpgradeRecord(weaponRecord.id);

        // Loads the sprite by the upgrade's prefab name from Resources, giving the path
        // "Weapons/P/P" for a prefab named P.
        _iconHolder.sprite = Resources.Load<Sprite>(string.Format("Weapons/{0}/{0}", weaponUpgradeRecord.weaponPrefab));
        _nameText.text = weaponRecord.weaponName;

        _countText.text = string.Format("x{0}", UserTankShopSlotRecord.count);

        _additionHolder.SetActive(false);

        _priceText.text = string.Format("{0}", UserTankShopSlotRecord.totalPrice);

        // Both icons are hidden first, so a currency other than Coins or Gems shows neither.
        _coinsIcon.SetActive(false);
        _gemsIcon.SetActive(false);

        switch (UserTankShopSlotRecord.MoneyType)
        {
            case MoneyType.Coins:
                _coinsIcon.SetActive(true);
                break;
            case MoneyType.Gems:
                _gemsIcon.SetActive(true);
                break;
        }

        // SetRarity reads _idItem, so it must run after _idItem is set above.
        SetTankType();
        SetRarity();

        // Reset before the bought check, so an unbought slot does not keep the bought overlay from
        // an earlier call.
        _buyedHolder.SetActive(false);

        if (UserTankShopSlotRecord.buyed)
        {
            _buyButton.interactable = false;
            _buyButton.gameObject.SetActive(false);

            bool canGetNow = UnityAds.Instance.WeaponShopReady;
            // The card is fully opaque when the ad is ready and at half opacity when it is not.
            _itemCanvasGroup.alpha = canGetNow? 1 : 0.5f;

            _getNowButton.SetActive(canGetNow);
            _buyedHolder.SetActive(true);
        }
        else
        {
            _getNowButton.SetActive(false);
        }
    }

    private void SetTankType()
    {
        // All three type icons are hidden.
        _typeMTBIcon.SetActive(false);
        _typeLightIcon.SetActive(false);
        _typeTankDestoroyerIcon.SetActive(false);
    }


    private void SetRarity()
    {
        ItemRarity itemRarity = _dbDataService.GetItemRarityByItemId(_idItem);

        // A rarity other than these four leaves the light's previous colour.
        switch (itemRarity)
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

    public void OnBuyButtonClick()
    {
        OnBuyItem?.Invoke(this);
    }

    public void GetNowButtonClick()
    {
        GetNowClicked?.Invoke(Slot);
    }
}
