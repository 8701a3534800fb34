using TMPro;
using UnityEngine;
using UnityEngine.UI;
using SeltaRia.Attributes;
using SeltaRia.Core;

/// <summary>
/// A weapon card: icon, name, level, rarity colour, card progress toward the next upgrade (toward
/// the first one while the weapon is not owned), the NEW mark and a card count. Shown in the case
/// rewards and the ranks' unlock lists.
/// </summary>
public class TanksListItem : DIBehaviour
{
    [Inject] private IPlayerDataService _playerDataService;
    [Inject] private IDBDataService _dbDataService;

    [SerializeField] private Image _tankIcon;
    [SerializeField] private TextMeshProUGUI _tankNameText;
    [SerializeField] private TextMeshProUGUI _tankLevelText;
    [SerializeField] private TextMeshProUGUI _rarityText;
    [SerializeField] private Image _rarityLight;
    [SerializeField] private Color _commonColor;
    [SerializeField] private Color _uncommonColor;
    [SerializeField] private Color _rareColor;
    [SerializeField] private Color _epicColor;
    [SerializeField] private CardsProgressBar _progressBar;
    [SerializeField] private GameObject _notFound;
    [SerializeField] private GameObject _isNew;
    [SerializeField] private TextMeshProUGUI _cardsCountText;

    // The bar has something to show: cards toward an upgrade that exists.
    private bool _hasProgress;

    public bool IsVersus { get; set; }
    public bool IsBoxReward { get; set; }

    public void InitData(WeaponRecord weaponRecord)
    {
        if (weaponRecord == null)
            return;

        WeaponUpgradeRecord current = _dbDataService.GetCurrentWeaponUpgradeByWeaponId(weaponRecord.id);
        if (current == null)
        {
            Debug.LogError("Error weapon =" + weaponRecord.weaponName);
            return;
        }

        WeaponUpgradeRecord next = _dbDataService.GetNextWeaponUpgradeByWeaponId(weaponRecord.id);
        bool owned = _dbDataService.IsWeaponUpgradeInInventoryByItemId(current.idItem);
        // An owned weapon collects toward its next upgrade, an unowned one toward the first.
        WeaponUpgradeRecord target = owned ? next : current;

        _tankIcon.sprite = Resources.Load<Sprite>("Weapons/" + current.weaponPrefab + "/" + current.weaponPrefab);
        _tankNameText.text = weaponRecord.weaponName;
        _tankLevelText.text = string.Format("LEVEL {0}", current.upgradeLevel + 1);
        _tankLevelText.gameObject.SetActive(owned);

        _hasProgress = target != null;
        if (_hasProgress)
        {
            _progressBar.MaxCount = _dbDataService.GetUpgradeCardCostByIdItem(target.idItem);
            _progressBar.Count = _dbDataService.GetCardsCountByUpgradeId(target.id);
        }
        _progressBar.gameObject.SetActive(_hasProgress);

        int cards = _dbDataService.GetCardsCountByUpgradeId(current.id);
        _notFound.SetActive(!owned && cards == 0);

        ItemRarity rarity = _dbDataService.GetItemRarityByItemId(current.idItem);
        _rarityText.text = rarity.ToString().ToUpper();
        _rarityLight.color = rarity == ItemRarity.Epic ? _epicColor : rarity == ItemRarity.Rare ? _rareColor
            : rarity == ItemRarity.Uncommon ? _uncommonColor : _commonColor;
        // A weapon never found is greyed, except where it is shown as an offer or reward.
        _tankIcon.color = !owned && cards == 0 && !IsVersus ? Color.gray : Color.white;

        _isNew.SetActive(IsBoxReward
            ? _playerDataService.BoxOpenNewTanksList.Contains(weaponRecord.id)
            : _playerDataService.NewWeaponList.Contains(weaponRecord.id));
        _cardsCountText.text = string.Empty;
    }

    /// <summary>
    /// Only the card itself: no progress and no not-found mark.
    /// </summary>
    public void SetOnlyView()
    {
        _progressBar.gameObject.SetActive(false);
        _notFound.SetActive(false);
    }

    public void ShowProgressBar()
    {
        _progressBar.gameObject.SetActive(_hasProgress);
    }

    public void HideLevelLabel()
    {
        _tankLevelText.gameObject.SetActive(false);
    }

    public void HideNewLabel()
    {
        _isNew.SetActive(false);
    }

    public void SetCardsCount(int count)
    {
        _cardsCountText.text = string.Format("x{0}", count);
    }
}
