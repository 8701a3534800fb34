/*
 * Plays the rank-up sequence: it shows the old rank, lets an Animator run, then reveals the new
 * rank and what it unlocks. ShowRankUp fires the "play" trigger, hides the unlock groups and fills
 * the from and to labels from the player data service's OldRank and Rank. Two subscribed
 * notifications continue the sequence. ShowNextRankInRankUpAnimation switches the badge to the new
 * rank. RankUpAnimationPreEnd draws the unlocks, fades them in and dispatches RankUpAnimationEnd
 * when the rating field's fade completes.
 */
using DG.Tweening;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using SeltaRia.Attributes;
using SeltaRia.Core;

public class RankUpItemAnim : DIBehaviour
{
    [SerializeField] private Image _animBgLightImage;
    [SerializeField] private GameObject _animFeatureUnclockContainer;
    [SerializeField] private TextMeshProUGUI _animFeatureUnclockText;
    [SerializeField] private TextMeshProUGUI _animFromRankText;
    [SerializeField] private CanvasGroup _animRankField;

    [SerializeField] private RankItem _animRankItem;

    [SerializeField] private TextMeshProUGUI _animRankRating;
    [SerializeField] private Animator _animRankUpAnimator;
    [SerializeField] private TextMeshProUGUI _animToRankText;

    [SerializeField] private CanvasGroup _animUnlockedCards;
    [SerializeField] private Transform _animUnlockedCardsContainer;
    [SerializeField] private TanksListItem _animUnlockedCardsPrefab;

    [SerializeField] private CanvasGroup _animUnlockedFeatures;
    [SerializeField] private CanvasGroup _animUnlockedMaps;
    [SerializeField] private Transform _animUnlockedMapsContainer;
    [SerializeField] private MapItem _animUnlockedMapsPrefab;

    /// <summary>
    /// Supplies the current and previous rank, read at every step of the sequence.
    /// </summary>
    [Inject]
    private IPlayerDataService _playerDataService;

    [SerializeField] private CanvasGroup animRankNameField;

    [SerializeField] private CanvasGroup animRankRatingField;

    /// <summary>
    /// Shared by all six fades in the end handler, so they finish together.
    /// </summary>
    [SerializeField] private float _rankUpUnlocksFadeInDuration = 0.8f;

    protected override void onAppInitialized()
    {
        base.onAppInitialized();

        subscribe(NotificationType.ShowNextRankInRankUpAnimation, OnShowNextRankInRankUpAnimationHandler);
        subscribe(NotificationType.RankUpAnimationPreEnd, OnRankUpAnimationEndHandler);
    }

    public void ShowRankUp()
    {
        _animRankUpAnimator.SetTrigger("play");

        // These groups stay invisible until the RankUpAnimationPreEnd handler fades them in.
        _animUnlockedFeatures.alpha = 0;
        _animUnlockedCards.alpha = 0;
        _animUnlockedMaps.alpha = 0;

        // The rating text comes from the new rank's record, while the badge below still shows the
        // old rank.
        PlayerRankRecord rankRecord = DBManager.playerRankTable.GetRecordById<PlayerRankRecord>(_playerDataService.Rank);

        _animFromRankText.text = string.Format("Rank {0}", _playerDataService.OldRank);
        _animToRankText.text = string.Format("Rank {0}", _playerDataService.Rank);

        _animRankItem.SetRank(_playerDataService.OldRank);
        _animRankRating.text = string.Format("{0}", rankRecord.raiting);
    }

    private void OnShowNextRankInRankUpAnimationHandler(NotificationType notificationtype, object notificationparams)
    {
        // Switches the badge to the new rank partway through the animation.
        _animRankItem.SetRank(_playerDataService.Rank);
    }

    private void OnRankUpAnimationEndHandler(NotificationType notificationtype, object notificationparams)
    {
        // The content is built before the fades start, so they reveal the new rank's items.
        DrawRanksInfo();

        _animUnlockedFeatures.DOFade(1, _rankUpUnlocksFadeInDuration);
        _animUnlockedCards.DOFade(1, _rankUpUnlocksFadeInDuration);
        _animUnlockedMaps.DOFade(1, _rankUpUnlocksFadeInDuration);
        _animRankField.DOFade(1, _rankUpUnlocksFadeInDuration);
        animRankNameField.DOFade(1, _rankUpUnlocksFadeInDuration);
        // Only this fade's completion dispatches the end notification. Because every fade has the
        // same duration, the others have finished by then.
        animRankRatingField.DOFade(1, _rankUpUnlocksFadeInDuration).OnComplete(() => dispatch(NotificationType.RankUpAnimationEnd));
    }

    private void DrawRanksInfo()
    {
        PlayerRankRecord newRankRecord = DBManager.playerRankTable.GetRecordById<PlayerRankRecord>(_playerDataService.Rank);
        // The comparison uses the rank just below the current one, not OldRank.
        PlayerRankRecord oldRankRecord = DBManager.playerRankTable.GetRecordById<PlayerRankRecord>(_playerDataService.Rank - 1);

        _animBgLightImage.color = newRankRecord.color;

        _animFeatureUnclockContainer.SetActive(false);

        if (oldRankRecord != null && oldRankRecord.tankSlotCount < newRankRecord.tankSlotCount)
        {
            _animFeatureUnclockContainer.SetActive(true);

            string slot = "First";

            switch (newRankRecord.tankSlotCount)
            {
                case 2: slot = "Second"; break;
                case 3: slot = "Third"; break;
            }

            // Uses the same slot-count mapping as in the rank list, but with the "Weapon Slot"
            // label.
            _animFeatureUnclockText.text = string.Format("{0} Weapon Slot", slot);
        }

        _animRankItem.SetRank(_playerDataService.Rank);
        _animRankRating.text = string.Format("{0}", newRankRecord.raiting);

        DrawUnlockedCards();
        DrawUnlockedMaps();
    }

    private void DrawUnlockedCards()
    {
        // Removes the cards from an earlier rank-up before the new ones are added.
        foreach (Transform child in _animUnlockedCardsContainer)
        {
            Destroy(child.gameObject);
        }

        List<int> weaponItemIds = DBManager.chestPlayerRankTable.GetNewTankCardsOnPlayerRank(_playerDataService.Rank);
        List<WeaponRecord> weaponRecords = new List<WeaponRecord>();

        foreach (int weaponItemId in weaponItemIds)
        {
            weaponRecords.Add(DBManager.weaponTable.GetRecordByItemId(weaponItemId));
        }

        foreach (WeaponRecord weaponRecord in weaponRecords)
        {
            TanksListItem item = Instantiate(_animUnlockedCardsPrefab, _animUnlockedCardsContainer);
            item.IsVersus = true;
            item.InitData(weaponRecord);
            item.SetOnlyView();
            item.HideLevelLabel();
            item.HideNewLabel();
        }
    }

    private void DrawUnlockedMaps()
    {
        foreach (Transform child in _animUnlockedMapsContainer)
        {
            Destroy(child.gameObject);
        }

        // One MapItem per arena that is exclusive to the new rank.
        List<GameArenaRecord> gameArenaRecords = DBManager.gameArenaPlayerRankTable.GetExclusiveGameArenasForPlayerRank(_playerDataService.Rank);

        foreach (GameArenaRecord record in gameArenaRecords)
        {
            MapItem mapItem = Instantiate(_animUnlockedMapsPrefab, _animUnlockedMapsContainer);
            mapItem.SetMap(record.id);
        }
    }
}
