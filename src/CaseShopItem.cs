using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One chest of the shop's chests tab: its picture, name and gem price, or FREE for the rank's
/// free chest. Buy hands the item to the shop, which opens or previews the chest.
/// </summary>
public class CaseShopItem : MonoBehaviour
{
    [SerializeField]
    private Image _iconHolder;

    [SerializeField]
    private TextMeshProUGUI _nameText;

    [SerializeField]
    private TextMeshProUGUI _priceText;

    [SerializeField]
    private GameObject _gemsIcon;

    [SerializeField]
    private GameObject _freeHolder;

    public Action<CaseShopItem> OnBuyItem;

    public int ChestId { get; private set; }
    public ChestRecord ChestRecord { get; private set; }
    public bool IsFree { get; private set; }

    public void InitWithData(int chestId, bool isFree)
    {
        ChestId = chestId;
        IsFree = isFree;
        ChestRecord = DBManager.chestTable.GetRecordById<ChestRecord>(chestId);

        _iconHolder.sprite = Resources.Load<Sprite>("Chests/" + ChestRecord.prefabName);
        _nameText.text = ChestRecord.name;

        // The price is the chest item's, the one ShopCasePreviewScreen charges.
        ItemRecord itemRecord = DBManager.itemTable.GetRecordById<ItemRecord>(ChestRecord.idItem);
        _priceText.text = isFree ? "FREE" : string.Format("{0}", itemRecord.cost);
        _gemsIcon.SetActive(!isFree);
        _freeHolder.SetActive(isFree);
    }

    public void OnBuyButtonClick()
    {
        OnBuyItem?.Invoke(this);
    }
}
