/*
 * Shows one skill tree node for the skill code set in the inspector, with its level count and a
 * locked or greyed state. ExecuteInEditMode also runs it in the editor. The node refreshes on app
 * initialization and on every UpdateSkills notification. A click opens the skill upgrade dialog
 * and passes the item and its two images.
 */
using SeltaRia.Core;
using SeltaRia.Attributes;
using UGUIMiniMap;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using SeltaRia.Game;
using UI;

[ExecuteInEditMode]
public class SkillItem : DIBehaviour
{
    [SerializeField]
    private string _skillCode;

    [Separator]
    [SerializeField]
    private Image _bgImage;

    [SerializeField]
    private Image _iconImage;

    [Separator]
    [SerializeField]
    private GameObject _countHolder;

    [SerializeField]
    private TextMeshProUGUI _countText;

    [SerializeField]
    private Material _graysclaeMaterial;

    [SerializeField]
    private GameObject _lockHolder;

    [Inject]
    private IPlayerDataService _playerDataService;

    [Inject]
    private GameSettings _gameSettings;

    private SkillTreeRecord _skillTreeRecord;

    public SkillTreeRecord SkillTreeRecord
    {
        get
        {
            return _skillTreeRecord;
        }

        set
        {
            _skillTreeRecord = value;
        }
    }

    // True while the tree shows the lock: by player level, skill points spent or the previous block.
    public bool IsLocked => _lockHolder.activeSelf;

    private Color _color;
    private Color _disabledColor;

    protected override void Awake()
    {
        base.Awake();
    }

    protected override void onAppInitialized()
    {
        base.onAppInitialized();

        // Read before Init, because the lock methods apply this colour.
        _disabledColor = _gameSettings.SkillColorDisabled;

        subscribe(NotificationType.UpdateSkills, OnUpdateSkills);

        Init();
    }

    private void OnUpdateSkills(NotificationType notificationtype, object notificationparams)
    {
        Init();
    }

    private void Init()
    {
        // Starts unlocked. Each failed check below locks the node again and returns early, so a
        // node that passes every check stays white with its count shown.
        LockByLevel(false);

        // A node with no skill code stays locked and ignores clicks.
        if (string.IsNullOrEmpty(_skillCode))
        {
            LockByLevel(true);
            return;
        }

        SkillTreeRecord = DBManager.skillTreeTable.GetRecordByCode(_skillCode);

        int maxSkillLevel = SkillTreeRecord.maxSkillLevel;
        // The skill level is the inventory count of the skill's item. For example, 2 of a maximum
        // of 5 shows "2 / 5".
        int skillLevel = UserDBManager.userInventory.GetItemCount(SkillTreeRecord.idItem);
        _countText.text = string.Format("{0} / {1}", skillLevel, maxSkillLevel);

        if (SkillTreeRecord.playerLevel > _playerDataService.PlayerLevel)
        {
            LockByLevel(true);
            return;
        }

        if (UserDBManager.userInventory.GetSkillCount() < SkillTreeRecord.spent)
        {
            LockByLevel(true);
            return;
        }

        // Applies only when the block type is above 0. It requires enough points in the block
        // whose enum value is one less; for example, type 2 checks SkillBlockTypes value 1 against
        // prevBlockSpent.
        if ((SkillTreeRecord.idSkillBlockType > 0) && (UserDBManager.userInventory.GetBlockSkillCount((SkillBlockTypes)(SkillTreeRecord.idSkillBlockType - 1)) < SkillTreeRecord.prevBlockSpent))
        {
            LockByLevel(true);
            return;
        }

        // The node is available but not yet learned, so it is greyed with its count visible and no
        // lock.
        if (skillLevel == 0)
        {
            LockBySkills();
            return;
        }
    }

    private void LockByLevel(bool value)
    {
        _lockHolder.SetActive(value);
        _countHolder.SetActive(!value);

        _bgImage.color = value ? _disabledColor : Color.white;
        _bgImage.material = value ? _graysclaeMaterial : null;
        // The icon always takes the same material as the background, grayscale or none.
        _iconImage.material = _bgImage.material;
    }

    private void LockBySkills()
    {
        _lockHolder.SetActive(false);
        _countHolder.SetActive(true);

        _bgImage.color = _disabledColor;
        _bgImage.material = _graysclaeMaterial;
        _iconImage.material = _bgImage.material;
    }

    public void OnSkillItemClick()
    {
        if (string.IsNullOrEmpty(_skillCode)) return;

        // Passes this item and its images to the SkillInfoUpgradeScreen dialog.
        dispatch(NotificationType.ShowDialog, Notifications.ShowDialogNotificationParams.Get(ViewName.SkillInfoUpgradeScreen, DialogCreationOptions.None, this, _bgImage.gameObject, _iconImage.gameObject));
    }
}
