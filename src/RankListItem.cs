/*
 * Renders one rank's entry in a rank list and animates it between a shown and a hidden look.
 * InitData looks up the rank's record, fills the rating, background colour and rank badge, then
 * rebuilds three unlock sections: a new tank slot, new tank cards and exclusive maps. ShowInfo and
 * HideInfo fade those sections and scale the rank image with DOTween. Both first kill every stored
 * tweener, so a call made while another is still running takes over from the current values.
 * HideInfoInstant sets the hidden end state at once, without animation.
 */
using DG.Tweening;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using SeltaRia.Attributes;
using SeltaRia.Core;

public class RankListItem : DIBehaviour
{
    [SerializeField] private CanvasGroup _cardsUnlockCanvasGroup;
    [SerializeField] private Transform _cardsUnlockContainer;
    [SerializeField] private GameObject _cardsUnlockHolder;
    /// <summary>
    /// Instantiated once for each weapon card that this rank unlocks.
    /// </summary>
    [SerializeField] private TanksListItem _cardsUnlockPrefab;

    [SerializeField] private CanvasGroup _featuresUnlockCanvasGroup;
    [SerializeField] private GameObject _featuresUnlockContainer;
    [SerializeField] private GameObject _featuresUnlockHolder;
    [SerializeField] private TextMeshProUGUI _featuresUnlockText;

    [SerializeField] private CanvasGroup _mapsUnlockCanvasGroup;
    [SerializeField] private Transform _mapsUnlockContainer;
    [SerializeField] private GameObject _mapsUnlockHolder;
    [SerializeField] private MapItem _mapsUnlockPrefab;

    [SerializeField] private GameObject _unlockSection;

    [SerializeField] private RankItem _rankItem;

    [SerializeField] private CanvasGroup _ratingCanvasGroup;
    [SerializeField] private TextMeshProUGUI _ratingText;

    [SerializeField] private TextMeshProUGUI _rankNameText;
    [SerializeField] private TextMeshProUGUI _rankIndexText;

    [SerializeField] private Image _rankImage;
    [SerializeField] private Image _rankBGImage;

    /// <summary>
    /// Durations and delay are in seconds and used only by ShowInfo and HideInfo.
    /// </summary>
    [SerializeField] private float _unlocksShowDuration = 0.2f;
    [SerializeField] private float _unlocksHideDuration = 0.2f;
    /// <summary>
    /// Base delay added to each staggered fade in ShowInfo. With the defaults, cards start at 0.15
    /// s, maps at 0.2 / 3 + 0.15 ≈ 0.217 s, features at 0.1 + 0.15 = 0.25 s and rating at 0.2 +
    /// 0.15 = 0.35 s.
    /// </summary>
    [SerializeField] private float _unlocksShowdelay = 0.15f;

    /// <summary>
    /// Target uniform scale of the rank image: the select value in ShowInfo, the unselect value in
    /// HideInfo and HideInfoInstant.
    /// </summary>
    [SerializeField] private float _rankSelectScale = 1.5f;
    [SerializeField] private float _rankUnselectScale = 0.7f;

    /// <summary>
    /// Set by InitData and read by the Draw methods to query the rank tables.
    /// </summary>
    private int _rank;
    private PlayerRankRecord _rankRecord;


    /// <summary>
    /// Each running tween is kept here so KillAllTweens can stop it before a new one starts on the
    /// same target. Otherwise two fades on one CanvasGroup would fight each frame.
    /// </summary>
    private Tweener _featuresTweener;
    private Tweener _featuresSlideTweener;
    private Tweener _cardsTweener;
    private Tweener _mapsTweener;
    private Tweener _ratingTweener;
    private Tweener _rankNameTextTweener;
    private Tweener _rankIndexTextTweener;

    private Tweener _rankImageTweener;
    private Tweener _rankBGImageTweener;

    public int Rank
    {
        get { return _rank; }
        set { _rank = value; }
    }

    protected override void onAppInitialized()
    {
        base.onAppInitialized();

        // The unlock sections start invisible until ShowInfo fades them in. The rating, texts and
        // badge are not reset here.
        _featuresUnlockCanvasGroup.alpha = 0;
        _cardsUnlockCanvasGroup.alpha = 0;
        _mapsUnlockCanvasGroup.alpha = 0;
    }

    public void InitData(int rank)
    {
        Rank = rank;
        // The record must be loaded before the Draw calls below, because DrawUnlockedFeatures
        // compares its tankSlotCount with the previous rank's.
        _rankRecord = DBManager.playerRankTable.GetRecordById<PlayerRankRecord>(Rank);

        _rankItem.SetRank(Rank);
        _ratingText.text = string.Format("{0}", _rankRecord.raiting);
        _rankBGImage.color = _rankRecord.color;

        DrawUnlockedFeatures();
        DrawUnlockedCards();
        DrawUnlockedMaps();
    }

    private void DrawUnlockedFeatures()
    {
        // The record one rank lower. When none exists, the null check below keeps the feature
        // section hidden.
        PlayerRankRecord prevRecord = DBManager.playerRankTable.GetRecordById<PlayerRankRecord>(Rank - 1);

        // Hidden by default, so reusing the item for a rank with no new slot does not keep old
        // text.
        _featuresUnlockHolder.SetActive(false);

        if (prevRecord != null && prevRecord.tankSlotCount < _rankRecord.tankSlotCount)
        {
            _featuresUnlockHolder.SetActive(true);

            // Count 2 gives "Second" and 3 gives "Third"; any other count keeps "First". For
            // example, going from 1 slot to 2 shows "Second Tank Slot".
            string slot = "First";

            switch (_rankRecord.tankSlotCount)
            {
                case 2: slot = "Second"; break;
                case 3: slot = "Third"; break;
            }

            _featuresUnlockText.text = string.Format("{0} Tank Slot", slot);
        }
    }

    private void DrawUnlockedCards()
    {
        // Clears cards from an earlier InitData so they do not pile up. Unity destroys them at the
        // end of the frame, so they still count as children until then.
        foreach (Transform child in _cardsUnlockContainer)
        {
            Destroy(child.gameObject);
        }

        // Item ids of the cards first granted at this rank, mapped to weapon records in the next
        // loop.
        List<int> weaponItemIds = DBManager.chestPlayerRankTable.GetNewTankCardsOnPlayerRank(Rank);
        List<WeaponRecord> weaponRecords = new List<WeaponRecord>();

        foreach (int weaponItemId in weaponItemIds)
        {
            weaponRecords.Add(DBManager.weaponTable.GetRecordByItemId(weaponItemId));
        }

        foreach (WeaponRecord weaponRecord in weaponRecords)
        {
            // Each card is a view-only entry with its level and new labels hidden.
            TanksListItem item = Instantiate(_cardsUnlockPrefab, _cardsUnlockContainer);
            item.IsVersus = true;
            item.InitData(weaponRecord);
            item.SetOnlyView();
            item.HideLevelLabel();
            item.HideNewLabel();
        }
    }

    private void DrawUnlockedMaps()
    {
        foreach (Transform child in _mapsUnlockContainer)
        {
            Destroy(child.gameObject);
        }

        // One MapItem per arena that is exclusive to this rank, identified by the arena record id.
        List<GameArenaRecord> gameArenaRecords = DBManager.gameArenaPlayerRankTable.GetExclusiveGameArenasForPlayerRank(Rank);

        foreach (GameArenaRecord record in gameArenaRecords)
        {
            MapItem mapItem = Instantiate(_mapsUnlockPrefab, _mapsUnlockContainer);
            mapItem.SetMap(record.id);
        }
    }

    public void ShowInfo()
    {
        KillAllTweens();

        _featuresTweener = _featuresUnlockCanvasGroup.DOFade(1f, _unlocksShowDuration)
            .SetDelay(_unlocksShowDuration / 2f + _unlocksShowdelay);

        // Moves the features container 120 units left, then slides it back to its starting x over
        // 0.3 s. Because KillAllTweens completes any running slide, initialX is the resting
        // position and not a mid-slide value.
        var tempPos = _featuresUnlockContainer.transform.localPosition;
        float initialX = tempPos.x;
        tempPos.x = tempPos.x - 120;
        _featuresUnlockContainer.transform.localPosition = tempPos;

        _featuresSlideTweener = _featuresUnlockContainer.transform.DOLocalMoveX(initialX, .3f)
            .SetDelay(_unlocksShowDuration / 2f + _unlocksShowdelay);

        _cardsTweener = _cardsUnlockCanvasGroup.DOFade(1f, _unlocksShowDuration)
            .SetDelay(_unlocksShowdelay);

        _mapsTweener = _mapsUnlockCanvasGroup.DOFade(1f, _unlocksShowDuration)
            .SetDelay(_unlocksShowDuration / 3f + _unlocksShowdelay);

        _ratingTweener = _ratingCanvasGroup.DOFade(1f, _unlocksShowDuration)
            .SetDelay(_unlocksShowDuration + _unlocksShowdelay);

        // The rank texts, image and background react at once with half or a third of the duration,
        // so they lead the delayed unlock fades.
        _rankNameTextTweener = _rankNameText.DOFade(1f, _unlocksShowDuration / 2f);
        _rankIndexTextTweener = _rankIndexText.DOFade(1f, _unlocksShowDuration / 2f);

        _rankImageTweener = _rankImage.transform.DOScale(new Vector3(_rankSelectScale, _rankSelectScale, _rankSelectScale), _unlocksShowDuration / 3f);
        _rankBGImageTweener = _rankBGImage.DOFade(1f, _unlocksShowDuration / 3f);
    }

    public void ShowInfoInstant()
    {
    }

    public void HideInfo()
    {
        KillAllTweens();

        // Every fade starts at once with no stagger; the texts, image and background use half the
        // duration.
        _featuresTweener = _featuresUnlockCanvasGroup.DOFade(0f, _unlocksHideDuration);
        _cardsTweener = _cardsUnlockCanvasGroup.DOFade(0f, _unlocksHideDuration);
        _mapsTweener = _mapsUnlockCanvasGroup.DOFade(0f, _unlocksHideDuration);
        _ratingTweener = _ratingCanvasGroup.DOFade(0f, _unlocksHideDuration);
        _rankNameTextTweener = _rankNameText.DOFade(0f, _unlocksHideDuration / 2f);
        _rankIndexTextTweener = _rankIndexText.DOFade(0f, _unlocksHideDuration / 2f);

        _rankImageTweener = _rankImage.transform.DOScale(new Vector3(_rankUnselectScale, _rankUnselectScale, _rankUnselectScale), _unlocksHideDuration / 2f);
        _rankBGImageTweener = _rankBGImage.DOFade(0f, _unlocksHideDuration / 2f);
    }

    public void HideInfoInstant()
    {
        KillAllTweens();

        // The tweens are killed first so a running fade cannot overwrite these values on a later
        // frame.
        _featuresUnlockCanvasGroup.alpha = 0f;
        _cardsUnlockCanvasGroup.alpha = 0f;
        _mapsUnlockCanvasGroup.alpha = 0f;
        _ratingCanvasGroup.alpha = 0f;
        _rankNameText.alpha = 0f;
        _rankIndexText.alpha = 0f;

        _rankImage.transform.localScale = new Vector3(_rankUnselectScale, _rankUnselectScale, _rankUnselectScale);

        // Only the alpha changes, which keeps the rank colour set in InitData.
        Color tempColor = _rankBGImage.color;
        tempColor.a = 0;
        _rankBGImage.color = tempColor;
    }

    private void KillAllTweens()
    {
        // A plain Kill leaves the value where the tween stopped.
        if (_featuresTweener != null) _featuresTweener.Kill();
        // A running slide is finished, not stopped, so the container is back at its layout position.
        if (_featuresSlideTweener != null) _featuresSlideTweener.Kill(true);
        if (_cardsTweener != null) _cardsTweener.Kill();
        if (_mapsTweener != null) _mapsTweener.Kill();
        if (_ratingTweener != null) _ratingTweener.Kill();

        if (_rankNameTextTweener != null) _rankNameTextTweener.Kill();
        if (_rankIndexTextTweener != null) _rankIndexTextTweener.Kill();
        if (_rankImageTweener != null) _rankImageTweener.Kill();
        if (_rankBGImageTweener != null) _rankBGImageTweener.Kill();
    }
}
