/*
 * Keeps the top bar in step with the player data service: coins, gems, skill points, name, level
 * and experience. On app initialization it shows the stored amounts and subscribes to
 * playerDataBinding. Each change then runs UpdateValues, which counts changed amounts to their
 * targets with DOTween over _moneyAnimationDuration seconds. When the panel was opened with a true
 * bool, it sets them at once. Name, level, experience text and bar fill are set directly on every
 * update. OnDestroy removes the binding handler.
 */
using UnityEngine;
using SeltaRia.Attributes;
using SeltaRia.Core;
using TMPro;
using DG.Tweening;
using UnityEngine.UI;

public class TopPanel : BaseDialogController
{
    [SerializeField]
    private TextMeshProUGUI _coinsText;
    /// <summary>
    /// Displayed amount; while a tween runs it lags the service value, and the text setters read
    /// it.
    /// </summary>
    private int _currentCoins;
    [SerializeField]
    private TextMeshProUGUI _diamondsText;
    private int _currentGems;
    [SerializeField]
    private TextMeshProUGUI _skillPointsText;
    private int _currentSkillPoints;
    [SerializeField]
    private Text _playerNameText;
    [SerializeField]
    private int _moneyAnimationDuration = 1;

    [Inject]
    private IPlayerDataService _playerDataService;

    [SerializeField]
    private TextMeshProUGUI _playerExpText;
    [SerializeField]
    private Image _expBar;
    [SerializeField]
    private TextMeshProUGUI _playerLevelText;

    /// <summary>
    /// Set by InitWithData and reset after one UpdateValues pass, so only the first refresh skips
    /// animation.
    /// </summary>
    private bool _instantValues;

    public override void InitWithData(object data)
    {
        // Null data leaves the panel as it is; any other data must be a bool, or the cast throws.
        if (data == null)
        {
            return;
        }
        _instantValues = (bool)data;
        UpdateValues();
    }

    protected override void onAppInitialized()
    {
        base.onAppInitialized();
        _playerDataService.playerDataBinding += OnPlayerDataChanged;
        _currentCoins = _playerDataService.Coins;
        UpdateCoinsText();
        _currentGems = _playerDataService.Gems;
        UpdateGemsText();
        _currentSkillPoints = _playerDataService.SkillPoints;
        UpdateSkillPointsText();
        subscribe(NotificationType.MoveTopTopPanel, OnMoveTopTopPanel);
    }

    private void OnMoveTopTopPanel(NotificationType notificationtype, object notificationparams)
    {
        // Unity's overloaded equality reports a destroyed panel as null, and the notification may
        // still arrive after that.
        if (this == null)
        {
            return;
        }
        transform.SetAsLastSibling();
    }

    protected override void OnDestroy()
    {
        _playerDataService.playerDataBinding -= OnPlayerDataChanged;
    }

    private void UpdateSkillPointsText()
    {
        // A count still running after the panel is destroyed finds no texts to update.
        if (this == null) return;
        _skillPointsText.text = $"{_currentSkillPoints}";
    }

    private void UpdateValues()
    {
        // Only amounts that differ from the display are updated, so repeated notifications with
        // the same values start no tweens.
        if (_playerDataService.Coins != _currentCoins)
        {
            UpdateCoins();
        }

        if (_playerDataService.Gems != _currentGems)
        {
            UpdateGems();
        }

        if (_playerDataService.SkillPoints != _currentSkillPoints)
        {
            UpdateSkillPoints();
        }

        _instantValues = false;

        _playerNameText.text = _playerDataService.PlayerName;
        _playerLevelText.text = $"{_playerDataService.PlayerLevel}";

        // The current level must have a record, since .exp is read without a check.
        int currentLevelExp = DBManager.playerLevelTable.GetRecordById<PlayerLevelRecord>(_playerDataService.PlayerLevel).exp;
        int nextLevelExp = currentLevelExp;
        if (DBManager.playerLevelTable.GetRecordById<PlayerLevelRecord>(_playerDataService.PlayerLevel + 1) != null)
        {
            nextLevelExp = DBManager.playerLevelTable.GetRecordById<PlayerLevelRecord>(_playerDataService.PlayerLevel + 1).exp;
            _playerExpText.text = $"{_playerDataService.PlayerExp} / {nextLevelExp}";
        }
        else
        {
            _playerExpText.text = $"{_playerDataService.PlayerExp}";
        }

        // At the highest level there is no next record, so the bar is full.
        _expBar.fillAmount = nextLevelExp > currentLevelExp ? ((float)_playerDataService.PlayerExp - currentLevelExp) / (nextLevelExp - currentLevelExp) : 1f;
    }

    private void OnPlayerDataChanged()
    {
        UpdateValues();
    }

    private void UpdateCoins()
    {
        if (_instantValues)
        {
            _currentCoins = _playerDataService.Coins;
            UpdateCoinsText();
            return;
        }
        // The tween writes _currentCoins on each step, and OnUpdate redraws the text from it.
        DOTween.To(() => { return _currentCoins; }, x => { _currentCoins = x; }, _playerDataService.Coins, _moneyAnimationDuration).OnUpdate(UpdateCoinsText);
    }

    private void UpdateGems()
    {
        if (_instantValues)
        {
            _currentGems = _playerDataService.Gems;
            UpdateGemsText();
            return;
        }
        DOTween.To(() => { return _currentGems; }, x => { _currentGems = x; }, _playerDataService.Gems, _moneyAnimationDuration).OnUpdate(UpdateGemsText);
    }

    private void UpdateSkillPoints()
    {
        if (_instantValues)
        {
            _currentSkillPoints = _playerDataService.SkillPoints;
            UpdateSkillPointsText();
            return;
        }
        DOTween.To(() => { return _currentSkillPoints; }, x => { _currentSkillPoints = x; }, _playerDataService.SkillPoints, _moneyAnimationDuration).OnUpdate(UpdateSkillPointsText);
    }

    void UpdateCoinsText()
    {
        // Tween callbacks can outlive the panel; a destroyed panel compares equal to null, so the
        // write is skipped.
        if (this == null) return;
        _coinsText.text = $"{_currentCoins}";
    }

    void UpdateGemsText()
    {
        if (this == null) return;
        _diamondsText.text = $"{_currentGems}";
    }

    public void OnAddCoinsClick()
    {
        OpenBankWindow();
    }

    public void OnAddDiamondsClick()
    {
        OpenBankWindow();
    }

    private void OpenBankWindow()
    {
        // Both buttons open the same bank tab by asking the main menu to act as if the Shop tab
        // and then Bank were clicked.
        dispatch(NotificationType.MainMenuEmulateClick, new object[] { MainMenuTab.Shop, ShopTab.Bank });
    }
}
