/*
 * Builds a horizontally scrolling list with one item per row of the player rank table, padded with
 * a dummy item at each end, and snaps the scroll to whole items. On app initialization it draws
 * the list and, if a rank-up was recorded, plays the rank-up animation with the list hidden until
 * a RankUpAnimationEnd notification arrives. One frame later it subscribes to touch events and
 * centers the player's current rank. The touch handlers and Update share the start scroll position
 * and the finger-down flag: any scroll drift while the finger is down hides the current item's
 * info. Releasing the finger tweens to a neighbouring or nearest item, whose info is shown when
 * the tween completes.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using Lean.Touch;
using UnityEngine;
using SeltaRia.Attributes;
using SeltaRia.Core;

public class RanksScreenNew : BaseDialogController
{
    [Inject]
    private IPlayerDataService _playerDataService;

    [Inject]
    private UI.IDialogsService _dialogsService;

    [SerializeField]
    private RankListItem _rankItemPrefab;

    [SerializeField]
    private GameObject _rankItemDummyPrefab;

    [SerializeField]
    private Transform _ranksContainer;

    [SerializeField]
    private UnityEngine.UI.ScrollRect _scrollRect;

    [SerializeField]
    private RankUpItemAnim _rankUpAnimation;

    [SerializeField]
    private CanvasGroup _ranksListCanvasGroup;

    [SerializeField]
    private CanvasGroup _rankUpAnimationCanvasGroup;

    /// <summary>
    /// Holds only the real rank items, indexed by rank minus one; the dummies are not stored here,
    /// so index i maps to the normalized position i/(count-1).
    /// </summary>
    private List<RankListItem> _listItems;
    private int _ranksCount;
    private bool _isInit;
    private bool _isFingerDown;
    /// <summary>
    /// Scroll position captured at finger down; Update and OnFingerUp compare against it to detect
    /// a drag and its direction.
    /// </summary>
    private float _startScroolPosition;
    private RankListItem _currenRankItem;
    /// <summary>
    /// Kept so that a new snap can kill an unfinished one before starting.
    /// </summary>
    private TweenerCore<float, float, FloatOptions> _scrollTweener;

    private float ScrollPosition
    {
        get { return _scrollRect.horizontalNormalizedPosition; }
        set { _scrollRect.horizontalNormalizedPosition = value; }
    }

    protected override void onAppInitialized()
    {
        base.onAppInitialized();
        subscribe(NotificationType.RankUpAnimationEnd, OnRankUpAnimationEndHandler);
        DrawRanks();
        _rankUpAnimation.gameObject.SetActive(false);
        // OldRank is written by the result dialog before a match is scored. The rank-up path runs
        // only when it is set and the current rank is higher, and OldRank is reset to 0 below so
        // the animation plays once per recorded change.
        if (_playerDataService.OldRank > 0 && _playerDataService.Rank > _playerDataService.OldRank)
        {
            _ranksListCanvasGroup.alpha = 0f;
            ShowDrawRankUp();
            StartCoroutine(DelayedCallCo());
        }
        else
        {
            _ranksListCanvasGroup.alpha = 1f;
            StartCoroutine(DelayedCallCo());
        }
        _playerDataService.OldRank = 0;
    }

    private void OnRankUpAnimationEndHandler(NotificationType notificationtype, object notificationparams)
    {
        _ranksListCanvasGroup.alpha = 1f;
        _rankUpAnimation.gameObject.SetActive(false);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        LeanTouch.OnFingerUp -= OnFingerUp;
        LeanTouch.OnFingerDown -= OnFingerDown;
    }

    private void Update()
    {
        // Before DelayedCallCo finishes, _currenRankItem is unset, so touch drift is ignored.
        if (!_isInit)
        {
            return;
        }
        if (_isFingerDown)
        {
            float delta = ScrollPosition - _startScroolPosition;
            // Any nonzero drift counts as a drag; clearing the flag makes HideInfo run once per
            // press.
            if (Mathf.Abs(delta) > 0f)
            {
                _currenRankItem.HideInfo();
                _isFingerDown = false;
            }
        }
    }

    private IEnumerator DelayedCallCo()
    {
        // Waits one frame, so the subscriptions and the initial position are applied after the
        // frame in which the items were instantiated.
        yield return null;
        LeanTouch.OnFingerUp += OnFingerUp;
        LeanTouch.OnFingerDown += OnFingerDown;
        // Rank is 1-based. With 10 ranks and Rank 4, the position is 3/9 ≈ 0.333; Rank 1 gives 0
        // and Rank 10 gives 1.
        ScrollPosition = (float)(_playerDataService.Rank - 1) / (_ranksCount - 1);
        _currenRankItem = _listItems[_playerDataService.Rank - 1];
        HideRankInfo();
        _currenRankItem.ShowInfo();
        _isInit = true;
    }

    private void ShowDrawRankUp()
    {
        _rankUpAnimation.gameObject.SetActive(true);
        _rankUpAnimation.ShowRankUp();
    }

    private void OnFingerDown(LeanFinger finger)
    {
        _startScroolPosition = ScrollPosition;
        _isFingerDown = true;
    }

    private void OnFingerUp(LeanFinger finger)
    {
        _isFingerDown = false;
        // A release that moved less than one step (1/count) is treated as a tap or a short flick
        // rather than a free scroll.
        float step = 1f / _ranksCount;
        // Nearest item for a long drag. With 10 ranks at position 0.37, 9*0.37 = 3.33 rounds to 3,
        // giving a target of 3/9.
        float nearestIndex = Mathf.Round((_ranksCount - 1) * ScrollPosition);
        float delta = ScrollPosition - _startScroolPosition;
        float target = nearestIndex / (_ranksCount - 1);
        // For a short move, step one item from the start index in the drag direction. With zero
        // movement, a tap on the right half of the screen moves forward and a tap on the left half
        // moves back, and at the matching end it returns without tweening.
        if (Mathf.Abs(delta) < step)
        {
            float startIndex = Mathf.Round((_ranksCount - 1) * _startScroolPosition);
            if (delta > 0f)
            {
                target = (startIndex + 1f) / (_ranksCount - 1);
            }
            else if (delta < 0f)
            {
                target = (startIndex - 1f) / (_ranksCount - 1);
            }
            else if (finger.ScreenPosition.x > Screen.width / 2)
            {
                if (startIndex + 1f <= _ranksCount - 1)
                {
                    target = (startIndex + 1f) / (_ranksCount - 1);
                }
                else
                {
                    return;
                }
            }
            else if (startIndex - 1f >= 0f)
            {
                target = (startIndex - 1f) / (_ranksCount - 1);
            }
            else
            {
                return;
            }
            // A short drag past an end leaves the range, e.g. start index 0 with a small negative
            // drag gives -1/9, which is clamped to 0.
            if (target < 0f)
            {
                target = 0f;
            }
            if (target > 1f)
            {
                target = 1f;
            }
        }
        if (_scrollTweener != null)
        {
            // Kill(false) stops the previous tween without completing it, so its ShowRankInfo
            // callback does not run.
            _scrollTweener.Kill(false);
        }
        // Info stays hidden for the whole 0.25 s tween and is shown again by ShowRankInfo on
        // completion.
        HideRankInfo();
        _scrollTweener = DOTween.To(() => ScrollPosition, x => ScrollPosition = x, target, 0.25f).OnComplete(ShowRankInfo);
    }

    private void HideRankInfo()
    {
        foreach (RankListItem item in _listItems)
        {
            item.HideInfoInstant();
        }
    }

    private void ShowRankInfo()
    {
        // The index is recomputed from the settled scroll position rather than from the tween's
        // target.
        int index = Mathf.RoundToInt((_ranksCount - 1) * ScrollPosition);
        _currenRankItem = _listItems[index];
        HideRankInfo();
        _currenRankItem.ShowInfo();
    }

    private void DrawRanks()
    {
        // Removes earlier items and dummies so that redrawing does not duplicate entries.
        foreach (Transform child in _ranksContainer)
        {
            Destroy(child.gameObject);
        }
        _ranksCount = DBManager.playerRankTable.Count;
        // The leading and trailing dummies are sized like items but are kept out of _listItems.
        GameObject firstDummy = Instantiate(_rankItemDummyPrefab, _ranksContainer);
        SetItemSize(firstDummy);
        _listItems = new List<RankListItem>();
        for (int i = 0; i < DBManager.playerRankTable.Count; i++)
        {
            RankListItem item = Instantiate(_rankItemPrefab, _ranksContainer);
            SetItemSize(item.gameObject);
            // Items receive 1-based rank numbers, matching _playerDataService.Rank.
            item.InitData(i + 1);
            _listItems.Add(item);
        }
        GameObject lastDummy = Instantiate(_rankItemDummyPrefab, _ranksContainer);
        SetItemSize(lastDummy);
    }

    private void SetItemSize(GameObject item)
    {
        RectTransform rectTransform = item.GetComponent<RectTransform>();
        Vector2 size = rectTransform.sizeDelta;
        // Each item is one third of the dialog root width, e.g. a root 1920 wide gives items 640
        // wide; only the width is changed.
        size.x = _dialogsService.DialogsRootSize.x / 3f;
        rectTransform.sizeDelta = size;
    }

    public void OnCloseButtonClick()
    {
        StartCoroutine(close(false));
    }
}
