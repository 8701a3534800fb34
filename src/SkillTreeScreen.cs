/*
 * Runs the skill tree dialog. On app initialization it subscribes to the skill-fx and skill-update
 * notifications, dispatches SwitchToMastery one frame later, shows the skill points, hides the
 * upgrade fx and starts a wait for block records. The locker texts and RefreshBlocks both read
 * prevBlockSpent from the tracker skill items, so they run only once those records exist. After
 * that, each UpdateSkills notification refreshes the points text and the block hiders. Update
 * pinch-zooms the scroll content every frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SeltaRia.Attributes;
using SeltaRia.Core;
using TMPro;
using DG.Tweening;
using Lean.Touch;

public class SkillTreeScreen : BaseDialogController
{
    [Inject]
    private IDBDataService _dbDataService;
    [Inject]
    private IPlayerDataService _playerDataService;
    [SerializeField]
    private TextMeshProUGUI _skillPointsAmountText;
    [SerializeField]
    private GameObject _upgradeFx;
    [SerializeField]
    private Animation _upgradeFxAnimation;
    [SerializeField]
    private ScrollRect _scrollRect;
    [SerializeField]
    private Transform _scrollRectContent;
    private bool _swipePending;

    /// <summary>
    /// The block arrays are parallel: index i in hiders, locker texts and tracker items describes
    /// the same block, and block i maps to SkillBlockTypes value i-1.
    /// </summary>
    [SerializeField]
    private GameObject[] _skillBlocks;
    [SerializeField]
    private GameObject[] _skillBlockHiders;
    [SerializeField]
    private TextMeshProUGUI[] _skillBlockLockerTexts;
    [SerializeField]
    private SkillItem[] _blockTrackerSkillItems;

    /// <summary>
    /// Scales how far each frame's pinch strays from 1; at 0.5 the pinch effect is halved.
    /// </summary>
    [SerializeField]
    private float _scaleSensitive = 0.5f;
    [SerializeField]
    private float _minScale = 0.5f;
    [SerializeField]
    private float _maxScale = 2.5f;

    private int _fingerIndex = -1;
    /// <summary>
    /// Cumulative zoom of the scroll content, clamped to the range _minScale to _maxScale.
    /// </summary>
    private float _scaleFactor = 1.0f;

    protected override void onAppInitialized()
    {
        base.onAppInitialized();
        subscribe(NotificationType.ShowUpdateSkillFx, OnShowUpdateSkillFx);
        // Dispatch happens one frame after initialization, inside the coroutine.
        StartCoroutine(SwitchToMasteryCo());
        UpdateSkillPoints();
        _upgradeFx.SetActive(false);
        // Moves this dialog first among its siblings, so it draws behind them.
        transform.SetAsFirstSibling();
        subscribe(NotificationType.UpdateSkills, OnUpdateSkills);
        StartCoroutine(WaitFroSkillTreeRecords());
    }

    private IEnumerator WaitFroSkillTreeRecords()
    {
        // Polls once per frame with no timeout until tracker items 1 and 2 both have records.
        while (_blockTrackerSkillItems[1].SkillTreeRecord == null || _blockTrackerSkillItems[2].SkillTreeRecord == null)
        {
            yield return null;
        }
        // Fills the {0} {1} {2} placeholders of the scene-authored locker text; the template is
        // overwritten, so this must run only once.
        _skillBlockLockerTexts[1].text = string.Format(_skillBlockLockerTexts[1].text, "ASSAULT", _blockTrackerSkillItems[1].SkillTreeRecord.prevBlockSpent, "SCOUT");
        _skillBlockLockerTexts[2].text = string.Format(_skillBlockLockerTexts[2].text, "SCOUT", _blockTrackerSkillItems[2].SkillTreeRecord.prevBlockSpent, "BLACK OPS");

        RefreshBlocks();
    }

    private void OnUpdateSkills(NotificationType notificationtype, object notificationparams)
    {
        UpdateSkillPoints();
        RefreshBlocks();
    }

    private void RefreshBlocks()
    {
        for (int i = 1; i < _skillBlockHiders.Length; i++)
        {
            // Hider index 1 checks block type 0, index 2 checks type 1; index 0 is never touched.
            int count = UserDBManager.userInventory.GetBlockSkillCount((SkillBlockTypes)(i-1));
            // The block stays covered while fewer skills are bought in the previous block than
            // prevBlockSpent; e.g. count 3 and prevBlockSpent 5 keep the hider active.
            _skillBlockHiders[i].SetActive(count < _blockTrackerSkillItems[i].SkillTreeRecord.prevBlockSpent);
        }
    }

    private void OnShowUpdateSkillFx(NotificationType notificationtype, object notificationparams)
    {
        // The notification parameter must be a SkillItem, or the cast throws.
        SkillItem item = (SkillItem)(notificationparams);
        // Copies a local position, so the fx lands on the item only if both share a parent space.
        _upgradeFx.transform.localPosition = item.gameObject.transform.localPosition;
        _upgradeFx.SetActive(true);
        _upgradeFxAnimation.Play();
    }

    private void UpdateSkillPoints()
    {
        _skillPointsAmountText.text = $"{_playerDataService.SkillPoints}";
    }

    IEnumerator SwitchToMasteryCo()
    {
        yield return null;
        dispatch(NotificationType.SwitchToMastery, null);
    }

    private void Update()
    {
        List<LeanFinger> fingers = LeanTouch.GetFingers(false, 2);
        if (fingers != null)
        {
            float pinchScale = LeanGesture.GetPinchScale(fingers);
            if (pinchScale > 1.0f)
            {
                // Damps growth, e.g. a pinch of 1.2 becomes 1.1 at sensitivity 0.5.
                pinchScale = 1.0f + (pinchScale - 1.0f) * _scaleSensitive;
            }
            if (pinchScale < 1.0f)
            {
                // Damps shrinking the same way: 0.8 becomes 0.9.
                pinchScale = 1.0f - (1.0f - pinchScale) * _scaleSensitive;
            }
            // Scale accumulates multiplicatively across frames and is clamped before it is
            // applied.
            _scaleFactor *= pinchScale;
            if (_scaleFactor > _maxScale)
            {
                _scaleFactor = _maxScale;
            }
            if (_scaleFactor < _minScale)
            {
                _scaleFactor = _minScale;
            }
            _scrollRectContent.localScale = new Vector3(_scaleFactor, _scaleFactor, _scaleFactor);
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }
}
