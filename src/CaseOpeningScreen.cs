/*
 * Shows the rewards of an opened box one card at a time from the player data's BoxOpenRewardList.
 * The list is sorted and fully drawn into a hidden summary before the first card is shown. Each
 * shown card removes its entry, so the list is empty when the sequence ends. Each close-button tap
 * moves one step: it skips a running card rotation, shows the next card, starts the next animation
 * step, or closes the screen. Two notifications from the animations drive the steps:
 * CaseOpeningRewardCardAnimationEnd ends a rotation, and CaseOpeningAnimationNextStepEnded allows
 * closing and fades the summary in.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using SeltaRia.Attributes;
using SeltaRia.Core;

public class CaseOpeningScreen : BaseDialogController
{
    /// <summary>
    /// Current and next upgrade records of the weapon on the shown card. The next values are set
    /// only when a next upgrade exists.
    /// </summary>
    private int _currentTankUpgradeId;
    private int _currentTankUpgradeItemId;
    private WeaponUpgradeRecord _currentTankUpgradeRecord;
    private int _nextTankUpgradeId;
    private int _nextTankUpgradeItemId;
    private WeaponUpgradeRecord _nextTankUpgradeRecord;
    /// <summary>
    /// Canvas groups of the summary items, in list order; ShowListItemsCo fades them in.
    /// </summary>
    private List<CanvasGroup> _itemsList;
    /// <summary>
    /// Set only once CaseOpeningAnimationNextStepEnded arrives; until then the final tap does
    /// nothing.
    /// </summary>
    private bool _canClose;
    /// <summary>
    /// True only for a weapon whose current upgrade is owned. It decides whether the info panel
    /// fades in after the rotation.
    /// </summary>
    private bool _isCard;
    [SerializeField]
    private CanvasGroup _cardsInfo;
    [SerializeField]
    private Animator _cardsRotateAnimator;
    [SerializeField]
    private TanksListItem _currentTankCard;
    [Inject]
    private IDBDataService _dbDataService;
    [SerializeField]
    private TextMeshProUGUI _newTankLabel;
    [Inject]
    private IPlayerDataService _playerDataService;
    [SerializeField]
    private CardsProgressBar _progressBar;
    [SerializeField]
    private GameObject _progressBarUpgradeAnim;
    [SerializeField]
    private TanksListItem _rewardItemPrefab;
    [SerializeField]
    private MoneyListItem _rewardMoneyPrefab;
    [SerializeField]
    private TextMeshProUGUI _rewardsCount;
    [SerializeField]
    private CanvasGroup _rewardsCountHolder;
    [SerializeField]
    private Transform _rewardTankListContainer;
    [SerializeField]
    private GameObject _rewardTankList;
    [SerializeField]
    private TextMeshProUGUI _tankCardsAmount;
    [SerializeField]
    private TextMeshProUGUI _tankLevel;
    [SerializeField]
    private TextMeshProUGUI _tankName;
    [SerializeField]
    private TextMeshProUGUI _tankRarity;
    [SerializeField]
    private Color _tankRarityCommonColor;
    [SerializeField]
    private Color _tankRarityEpicColor;
    [SerializeField]
    private Color _tankRarityRareColor;
    [SerializeField]
    private Color _tankRarityUncommonColor;
    [SerializeField]
    private float _cardsInfoShowDuration = 0.33f;
    [SerializeField]
    private Image _cardShirtUSprite;
    [SerializeField]
    private Sprite _cardShirtCommonSprite;
    [SerializeField]
    private Sprite _cardShirtUncommonSprite;
    [SerializeField]
    private Sprite _cardShirtRareSprite;
    [SerializeField]
    private Sprite _cardShirtEpicSprite;
    [SerializeField]
    private GameObject _cardTankItem;
    [SerializeField]
    private GameObject _cardMoneyItem;
    [SerializeField]
    private TextMeshProUGUI _moneyCount;
    [SerializeField]
    private Image _fxFrameImage;
    /// <summary>
    /// True from the rotate trigger until the rotation-end notification. A tap in this window sends
    /// endRotate instead of advancing.
    /// </summary>
    private bool _cardsRotateAnimatorPlay;


    protected override void onAppInitialized()
    {
        base.onAppInitialized();
        subscribe(NotificationType.CaseOpeningRewardCardAnimationEnd, OnRewardCardAnimationEnd);
        subscribe(NotificationType.CaseOpeningAnimationNextStepEnded, OnRewardCardAnimationNextStepEnd);


    }

    public override void InitWithData(object data)
    {
        base.InitWithData(data);
        // The list step restarts here and the card objects hidden by the previous list step are
        // shown again, so a reused screen behaves like a new one.
        _canClose = false;
        // A reused screen starts the list step again and shows what the previous list step hid.
        IsCaseOpeningAnimationNextStepStart = false;
        _cardsInfo.gameObject.SetActive(true);
        _cardsRotateAnimator.gameObject.SetActive(true);
        _rewardsCountHolder.alpha = 1;
        // Sorts by idItem in ascending order, so money rewards (idItem 0 or below) come before
        // weapon cards. For example, ids 12, 0, 5 are shown as 0, 5, 12. The list must hold at
        // least one reward, because ShowNextCardAnimation reads index 0.
        _playerDataService.BoxOpenRewardList.Sort((ItemData x, ItemData y) =>
        {
            return x.idItem.CompareTo(y.idItem);
        });
        // Must run before ShowNextCardAnimation, which removes the first reward; otherwise the
        // summary would miss that reward.
        DrawRewardsList();
        _rewardTankList.SetActive(false);
        ShowNextCardAnimation();
    }

    private void ShowNextCardAnimation()
    {
        _cardsInfo.alpha = 0;
        _cardTankItem.SetActive(false);
        _cardMoneyItem.SetActive(false);
        var reward = _playerDataService.BoxOpenRewardList[0];
        // A positive idItem is a weapon card; any other value is treated as money.
        if (reward.idItem > 0)
        {
            _isCard = true;
            var wheapon = DBManager.weaponTable.GetRecordByItemId(reward.idItem);
            _currentTankUpgradeRecord = _dbDataService.GetCurrentWeaponUpgradeByWeaponId(wheapon.id);
            _currentTankUpgradeItemId = _currentTankUpgradeRecord.idItem;
            _currentTankUpgradeId = _currentTankUpgradeRecord.id;
            _nextTankUpgradeRecord = _dbDataService.GetNextWeaponUpgradeByWeaponId(wheapon.id);
            if (_nextTankUpgradeRecord != null)
            {
                _nextTankUpgradeItemId = _nextTankUpgradeRecord.idItem;
                _nextTankUpgradeId = _nextTankUpgradeRecord.id;
            }
            // An owned weapon shows progress toward its next upgrade's card cost, and the bar is
            // hidden when there is no next upgrade.
            if (_dbDataService.IsWeaponUpgradeInInventoryByItemId(_currentTankUpgradeItemId))
            {
                _progressBar.gameObject.SetActive(true);
                if (_nextTankUpgradeRecord != null)
                {
                    _progressBar.MaxCount = _dbDataService.GetUpgradeCardCostByIdItem(_nextTankUpgradeItemId);
                    _progressBar.Count = _dbDataService.GetCardsCountByUpgradeId(_nextTankUpgradeId);
                }
                else
                {
                    _progressBar.gameObject.SetActive(false);
                    _progressBarUpgradeAnim.SetActive(false);
                }
            }
            else
            {
                // A weapon not yet owned never fades in the info panel. Its bar appears only if
                // cards already count toward its current upgrade.
                _isCard = false;
                _progressBar.gameObject.SetActive(false);
                _progressBarUpgradeAnim.SetActive(false);
                int cardsCount = _dbDataService.GetCardsCountByUpgradeId(_currentTankUpgradeId);
                if (cardsCount > 0)
                {
                    _progressBar.MaxCount = _dbDataService.GetUpgradeCardCostByIdItem(_currentTankUpgradeItemId);
                    _progressBar.Count = cardsCount;
                    _progressBar.gameObject.SetActive(true);
                }
            }
            _tankName.text = wheapon.weaponName.ToUpper();
            // The displayed level is one-based; upgradeLevel 0 shows "LEVEL 1".
            _tankLevel.text = string.Format("Level {0}", (_currentTankUpgradeRecord.upgradeLevel + 1)).ToUpper();
            SetRarity();
            _tankCardsAmount.text = string.Format("x{0}", reward.count);
            _newTankLabel.gameObject.SetActive(false);
            if (_playerDataService.BoxOpenNewTanksList.Contains(wheapon.id))
            {
                _newTankLabel.gameObject.SetActive(true);
            }
            _currentTankCard.InitData(wheapon);
            _currentTankCard.SetOnlyView();
            _currentTankCard.ShowProgressBar();
            _currentTankCard.HideLevelLabel();
            _cardTankItem.SetActive(true);
        }
        else
        {
            _isCard = false;
            _cardMoneyItem.SetActive(true);
            _moneyCount.text = reward.count.ToString();
            // Money cards always use the common card back.
            _cardShirtUSprite.sprite = _cardShirtCommonSprite;
        }
        _cardsRotateAnimatorPlay = true;
        _cardsRotateAnimator.SetTrigger("rotate");
        // The reward is removed only after it is drawn. With 3 rewards, the counter shows 2 after
        // the first card. When none remain, the counter fades out over half of
        // _cardsInfoShowDuration, which is 0.165 s at the default.
        _playerDataService.BoxOpenRewardList.RemoveAt(0);
        if (_playerDataService.BoxOpenRewardList.Count == 0)
        {
            _rewardsCountHolder.DOFade(0, _cardsInfoShowDuration / 2);
        }
        else
        {
            _rewardsCount.text = _playerDataService.BoxOpenRewardList.Count.ToString();
        }
    }

    private void OnRewardCardAnimationEnd(NotificationType notificationtype, object notificationparams)
    {
        _cardsRotateAnimatorPlay = false;
        // Only an owned weapon card fades its info panel in once the rotation ends.
        if (_isCard)
            _cardsInfo.DOFade(1, _cardsInfoShowDuration);
    }
    private void OnRewardCardAnimationNextStepEnd(NotificationType notificationtype, object notificationparams)
    {
        _canClose = true;
        // Closing becomes possible at the same moment the summary starts fading in.
        StartCoroutine(ShowListItemsCo());
    }

    private IEnumerator ShowListItemsCo()
    {
        _rewardTankList.SetActive(true);
        // Each item fades over 0.33 s, and each starts 0.1 s after the one before. With 4 items,
        // the fades start at 0, 0.1, 0.2 and 0.3 s, and the last one ends at 0.63 s.
        foreach (CanvasGroup item in _itemsList)
        {
            item.DOFade(1, 0.33f);
            yield return new WaitForSeconds(0.1f);
        }
    }

    private void DrawRewardsList()
    {
        // Clears the summary left from a previous opening. _itemsList is rebuilt only from the new
        // instances.
        foreach (Transform child in _rewardTankListContainer)
        {
            Destroy(child.gameObject);
        }
        _itemsList = new List<CanvasGroup>();
        foreach (var reward in _playerDataService.BoxOpenRewardList)
        {
            if (reward.idItem > 0)
            {
                var tankItem = Instantiate(_rewardItemPrefab, _rewardTankListContainer);
                tankItem.IsVersus = true;
                var wheapon = DBManager.weaponTable.GetRecordByItemId(reward.idItem);
                tankItem.IsBoxReward = true;
                tankItem.InitData(wheapon);
                tankItem.SetOnlyView();
                tankItem.HideLevelLabel();
                tankItem.SetCardsCount(reward.count);
                // Each instance needs a CanvasGroup on the prefab for its fade.
                _itemsList.Add(tankItem.GetComponent<CanvasGroup>());
            }
            else
            {
                var moneyItem = Instantiate(_rewardMoneyPrefab, _rewardTankListContainer);
                moneyItem.SetMoneyCount(reward.count);
                _itemsList.Add(moneyItem.GetComponent<CanvasGroup>());
            }
        }
        // All items start invisible until ShowListItemsCo fades them in.
        _itemsList.ForEach(cg =>
        {
            cg.alpha = 0;
        });
    }

    public void OnCloseButtonClick()
    {
        // The checks run in order, so one tap performs exactly one step: skip the rotation, show
        // the next card, start the next step, then close.
        if (_cardsRotateAnimatorPlay)
        {
            _cardsRotateAnimatorPlay = false;
            _cardsRotateAnimator.SetTrigger("endRotate");
            return;
        }
        if (_playerDataService.BoxOpenRewardList.Count > 0)
        {
            ShowNextCardAnimation();
            return;
        }
        if (!IsCaseOpeningAnimationNextStepStart)
        {
            // The flag makes this step run once per opening. The card and its rotator are hidden
            // before the next-step animation is requested.
            IsCaseOpeningAnimationNextStepStart = true;
            _cardsRotateAnimatorPlay = false;
            _cardsInfo.gameObject.SetActive(false);
            _cardsRotateAnimator.gameObject.SetActive(false);
            dispatch(NotificationType.CaseOpeningAnimationNextStepStart, null);
            _rewardsCountHolder.DOFade(0, _cardsInfoShowDuration / 2);
            return;
        }
        if (_canClose)
        {
            // Closing also sends MainMenuReturnFromCaseOpening; a tap before _canClose is set does
            // nothing.
            StartCoroutine(close(true));
            dispatch(NotificationType.MainMenuReturnFromCaseOpening, null);
        }

    }

    /// <summary>
    /// Reset in InitWithData at the start of each opening.
    /// </summary>
    private bool IsCaseOpeningAnimationNextStepStart;

    private void SetRarity()
    {
        // Rarity is read from the current upgrade's item, not the weapon's item. A rarity outside
        // the four cases keeps the previous text and sprites and makes the label opaque black.
        var weaponRarity = _dbDataService.GetItemRarityByItemId(_currentTankUpgradeItemId);
        Color rarityColor;
        rarityColor = new Color();
        switch (weaponRarity)
        {
            case ItemRarity.Common:
                _tankRarity.text = "COMMON WEAPON";
                rarityColor = _tankRarityCommonColor;
                _cardShirtUSprite.sprite = _cardShirtCommonSprite;
                _fxFrameImage.color = _tankRarityCommonColor;
                break;
            case ItemRarity.Uncommon:
                _tankRarity.text = "UNCOMMON WEAPON";
                rarityColor = _tankRarityUncommonColor;
                _cardShirtUSprite.sprite = _cardShirtUncommonSprite;
                _fxFrameImage.color = _tankRarityUncommonColor;
                break;
            case ItemRarity.Rare:
                _tankRarity.text = "RARE WEAPON";
                rarityColor = _tankRarityRareColor;
                _cardShirtUSprite.sprite = _cardShirtRareSprite;
                _fxFrameImage.color = _tankRarityRareColor;
                break;
            case ItemRarity.Epic:
                _tankRarity.text = "EPIC WEAPON";
                rarityColor = _tankRarityEpicColor;
                _cardShirtUSprite.sprite = _cardShirtEpicSprite;
                _fxFrameImage.color = _tankRarityEpicColor;
                break;
        }
        // The alpha is forced to 1 so the label is always opaque. The effect frame gets the
        // inspector colour unchanged, including its alpha.
        rarityColor.a = 1;
        _tankRarity.color = rarityColor;
    }
}
