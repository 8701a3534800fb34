/*
 * A post-match dialog. On app initialization it reads the outcome from bl_UIReferences, fills the
 * rank progress panel, and settles the bet. On a win it grants a rank-based currency reward,
 * offers an ad to double it, and puts a random chest into a free chest slot. Start shows the final
 * window with only Continue usable, then runs a countdown. ShowRewards sends a loser straight to
 * exit and switches a winner to the rewards window. Both exit paths leave the multiplayer room and
 * disable both buttons.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using SeltaRia.Attributes;
using SeltaRia.Core;

public class ResultDialog : BaseDialogController
{
    [SerializeField]
    private GameObject FinalWindow;

    [SerializeField]
    private GameObject RewardsWindow;

    /// <summary>
    /// When nonzero, ends the Start countdown early; Start sets it to 1 once the countdown
    /// finishes.
    /// </summary>
    private int _disableExitWhenPause;

    [SerializeField]
    private Button _exitButton;

    [SerializeField]
    private Button _continueButton;

    [Inject]
    private IGameService _gameService;

    [Inject]
    private ILevelLoaderService _levelLoaderService;

    [Inject]
    private IPlayerDataService _playerDataService;

    private float _pauseTimer;

    [Inject]
    private IRenbeNoMultiplayerService _renbeNoMultiplayerService;

    [SerializeField]
    private TMP_Text _resultText;

    [SerializeField]
    private TMP_Text _resultMyTeam;

    [SerializeField]
    private TMP_Text _resultEnemyTeam;

    [SerializeField]
    private Color _victoryBGColor;

    [SerializeField]
    private Color _victoryTextColor;

    [SerializeField]
    private Image _rankIcon;

    [SerializeField]
    private TMP_Text _rankNameRatingText;

    [SerializeField]
    private TMP_Text _rankNameIndexText;

    [Header("Progress")]
    [SerializeField]
    private ResultProgressItem _progressLose;

    [SerializeField]
    private ResultProgressItem _progressWin;

    [SerializeField]
    private ResultProgressItem _progressCurrent;

    [Space(10f)]
    [SerializeField]
    private Image _newRankIcon;

    [SerializeField]
    private TMP_Text _newRankNameRatingText;

    [SerializeField]
    private TMP_Text _newwRankNameIndexText;

    [SerializeField]
    private RectTransform _rectSizeIncome;

    [SerializeField]
    private TMP_Text _currentRaiting;

    [SerializeField]
    private TMP_Text _toNextRankText;

    [SerializeField]
    private TMP_Text _raitingIncome;

    [SerializeField]
    private Image _caseImage;

    [SerializeField]
    private Image _caseImageLight;

    [SerializeField]
    private TextMeshProUGUI _moneyCountText;

    [SerializeField]
    private TextMeshProUGUI _caseNameText;

    [SerializeField]
    private TextMeshProUGUI _caseAllSlot;

    [SerializeField]
    private Material _graysclaeMaterial;

    [SerializeField]
    private Sprite _spriteGold;

    [SerializeField]
    private Sprite _spriteCash;

    [SerializeField]
    private Image _moneyIcon;

    [SerializeField]
    private Image _doubleMoneyIconAD;

    [SerializeField]
    private GameObject _doubleRewardAD;

    [SerializeField]
    private GameObject _doubleMoneyAD;

    [SerializeField]
    private TextMeshProUGUI _doubleMoneyTextAD;

    /// <summary>
    /// A draw is stored as true, so draws follow the winner path.
    /// </summary>
    private bool? _isWinner;

    [SerializeField]
    private Image _bgMain;

    private int _adMoneyCount;
    private MoneyType _adMoneyType;

    public float pauseAnimationDelay = 0.5f;
    public float pauseAnimationDuration = 5f;

    /// <summary>
    /// Bounds, as a fraction of the income bar width, for placing the rating-change label.
    /// </summary>
    private float _incomeTextMinVal = 0.02f;
    private float _incomeTextMaxVal = 0.91f;

    /// <summary>
    /// Static: holds the chest slot filled after this match, or -1 when no chest was placed; it is
    /// reset each time the dialog initializes.
    /// </summary>
    public static int FreeSlot = -1;

    private IEnumerator Start()
    {
        _disableExitWhenPause = 0;
        _continueButton.interactable = true;
        _exitButton.interactable = false;
        FinalWindow.SetActive(true);
        RewardsWindow.SetActive(false);
        yield return new WaitForSeconds(pauseAnimationDelay);
        _pauseTimer = pauseAnimationDuration;
        // Counts down pauseAnimationDuration frame by frame after the initial delay.
        while (_pauseTimer > 0f && _disableExitWhenPause == 0)
        {
            _pauseTimer -= Time.deltaTime;
            yield return null;
        }
        _disableExitWhenPause = 1;
    }

    /// <summary>
    /// Example: rank threshold 100, next threshold 200, rating 150, income 20, so currentValue is
    /// 0.5. On a win the lose bar is 0 and the win bar animates from 0.5 to 0.7. On a loss the lose
    /// bar holds 0.5, the current bar animates from 0.5 to 0.3, and the win bar is 0.
    /// </summary>
    private void GetRankInfo(bool win)
    {
        int rank = _playerDataService.Rank;
        int nextRank = rank + 1;
        // Records the pre-match rank so the ranks screen can detect a rank-up the next time it
        // opens.
        _playerDataService.OldRank = rank;
        PlayerRankRecord rankRecord = DBManager.playerRankTable.GetRecordById<PlayerRankRecord>(rank);
        PlayerRankRecord nextRankRecord = DBManager.playerRankTable.GetRecordById<PlayerRankRecord>(nextRank);
        int raiting = _playerDataService.Raiting;
        // Uses the absolute value; the sign is restored only as a "+" on a win, so a loss shows
        // the bare number.
        int income = Mathf.Abs(UserDBManager.user.GetRaitingIncome(win));
        int rankRaiting = rankRecord.raiting;
        int nextRankRaiting = nextRankRecord.raiting;
        float loseValue = 0f;
        float winValue = 0f;
        // Fraction of the way from the current rank's threshold to the next one.
        float currentValue = (float)(raiting - rankRaiting) / (nextRankRaiting - rankRaiting);
        if (win)
        {
            _progressLose.SetValue(loseValue);
            winValue = (float)(raiting - rankRaiting + income) / (nextRankRaiting - rankRaiting);
            _progressCurrent.SetValue(currentValue);
            _progressWin.SetAndAnimateValue(currentValue, winValue);
        }
        else
        {
            _progressWin.SetValue(winValue);
            loseValue = currentValue;
            currentValue = (float)(raiting - rankRaiting - income) / (nextRankRaiting - rankRaiting);
            _progressLose.SetValue(loseValue);
            _progressCurrent.SetAndAnimateValue(loseValue, currentValue);
        }
        int toNextRank = nextRankRaiting - raiting;
        // Clamped to 0 when the rating already meets or passes the next threshold.
        if (toNextRank < 0)
        {
            toNextRank = 0;
        }
        _raitingIncome.color = win ? _progressWin.ProgressBar.color : _progressLose.ProgressBar.color;
        _currentRaiting.text = string.Format("Current Rating {0}", raiting);
        _raitingIncome.text = win ? "+" + income.ToString() : income.ToString();
        // Follows currentValue, which is the pre-gain value on a win and the post-loss value on a
        // loss. With a width of 400, 0.5 gives x = 200, and 0.95 is clamped to 0.91, giving 364.
        float incomePosition = currentValue;
        if (incomePosition < _incomeTextMinVal)
        {
            incomePosition = _incomeTextMinVal;
        }
        else if (incomePosition > _incomeTextMaxVal)
        {
            incomePosition = _incomeTextMaxVal;
        }
        _raitingIncome.transform.localPosition = new Vector3(_rectSizeIncome.sizeDelta.x * incomePosition, _raitingIncome.transform.localPosition.y, 0f);
        // Rank icons are loaded from Resources by rank number, for both the current rank and the
        // next one.
        _rankIcon.sprite = Resources.Load<Sprite>("Ranks/Rank" + rank);
        _rankNameRatingText.text = rankRecord.name;
        _rankNameIndexText.text = string.Format("Rank {0}", rank);
        _toNextRankText.text = string.Format("{0} to Next Rank", toNextRank);
        _newRankIcon.sprite = Resources.Load<Sprite>("Ranks/Rank" + nextRank);
        _newRankNameRatingText.text = nextRankRecord.name;
        _newwRankNameIndexText.text = string.Format("Rank {0}", nextRank);
    }

    private void InitBg(int sceneId)
    {
        // Uses the first level setting whose scene id matches the selected level; if the sprite or
        // the image is missing, the background is left unchanged.
        foreach (bl_GameData.LoadLevelType level in bl_GameData.Instance.LevelSettings)
        {
            if (sceneId == (int)level.Scene)
            {
                Sprite sprite = Resources.Load<Sprite>(level.LevelLoadSpritePath);
                if (sprite != null && _bgMain != null)
                {
                    _bgMain.sprite = sprite;
                }
                break;
            }
        }
    }

    protected override void onAppInitialized()
    {
        base.onAppInitialized();
        InitBg(_playerDataService.SelectedIdLevel);
        if (bl_UIReferences.Instance != null)
        {
            _isWinner = bl_UIReferences.Instance.winnerState;
            if (!_isWinner.HasValue)
            {
                _resultText.text = "DRAW";
                // The DRAW text is kept, but the rank info, bet and rewards below treat the draw
                // as a win.
                _isWinner = true;
            }
            else
            {
                _resultText.text = _isWinner.Value ? "VICTORY" : "DEFEAT";
            }
            _resultMyTeam.text = bl_UIReferences.Instance.MyTeamResult.ToString();
            _resultEnemyTeam.text = bl_UIReferences.Instance.EnemyTeamResult.ToString();
        }
        bool isWinner = _isWinner.Value;
        GetRankInfo(isWinner);
        // Settles the match bet using the final outcome, including a draw counted as a win.
        UserDBManager.user.LiquidateBet(isWinner);
        FreeSlot = -1;
        if (isWinner)
        {
            GameArenaRecord arena = DBManager.gameArenaTable.GetRecordByIdScene(_playerDataService.SelectedIdLevel);
            if (arena != null)
            {
                ItemRecord item = DBManager.itemTable.GetRecordById<ItemRecord>(arena.idItem);
                if (item != null)
                {
                    MetricController.instance.AddVictory(item.name);
                }
            }
            MetricController.instance.AddMatch();
            MoneyType moneyType;
            int moneyCount;
            // The reward is looked up by the rank value stored on the user record.
            DBManager.playerRankTable.GetRewardOnWin(UserDBManager.user.Current.playerRank.GetValue(), out moneyType, out moneyCount);
            _moneyCountText.text = string.Format("{0}", moneyCount);
            _moneyIcon.sprite = moneyType == MoneyType.Gems ? _spriteGold : _spriteCash;
            // InitAd records the base amount before it is granted, so the ad button can add it a
            // second time.
            InitAd(moneyType, moneyCount);
            _playerDataService.AddResource(moneyType, moneyCount);
            ChestRecord chest = DBManager.chestTable.GetRandomChest(UserDBManager.user.Current.playerRank.GetValue());
            _caseNameText.text = chest.name;
            Sprite caseSprite = Resources.Load<Sprite>("Chests/" + chest.prefabName);
            _caseImage.sprite = caseSprite;
            Debug.Log("caseSpriteName=Chests/" + chest.prefabName);
            // A negative slot means no slot is free; the chest is then not stored, and it is shown
            // greyed out with the all-slots label.
            FreeSlot = UserDBManager.user.GetFreeChestSlot();
            if (FreeSlot >= 0)
            {
                _caseAllSlot.gameObject.SetActive(false);
                UserDBManager.user.SetChestToSlot(FreeSlot, chest.id);
            }
            else
            {
                FreeSlot = -1;
                _caseAllSlot.gameObject.SetActive(true);
                _caseImage.material = _graysclaeMaterial;
                _caseImage.color = Color.gray;
                _caseImageLight.color = Color.gray;
                _caseNameText.color = Color.gray;
            }
        }
        // Hides the game screen and closes the tank choose screen before listening for the
        // reward-show notification.
        dispatch(NotificationType.HideGameScreen, null);
        dispatch(NotificationType.CloseDialog, Notifications.CloseDialogNotificationParams.Get(ViewName.TankChooseScreen, false));
        subscribe(NotificationType.ResultDialogRewardShow, OnResultDialogRewardShow);
    }

    private void InitAd(MoneyType moneyType, int moneyCount)
    {
        _adMoneyCount = moneyCount;
        _adMoneyType = moneyType;
        // When the double reward is not ready, both ad buttons are hidden, but the amount is still
        // kept.
        if (!UnityAds.Instance.DoubleRewardReady)
        {
            _doubleRewardAD.SetActive(false);
            _doubleMoneyAD.SetActive(false);
            return;
        }
        _doubleRewardAD.SetActive(true);
        _doubleMoneyAD.SetActive(true);
        _doubleMoneyIconAD.sprite = _adMoneyType == MoneyType.Gems ? _spriteGold : _spriteCash;
        // Shows twice the base amount; clicking grants the base amount once more on top of the
        // amount already added, which totals double.
        _doubleMoneyTextAD.text = string.Format("{0}", moneyCount * 2);
    }

    public void DoubleRewardClick()
    {
        // The amount is zeroed after the first grant, so repeated clicks do nothing; after a loss
        // InitAd never runs and the amount stays 0.
        if (_adMoneyCount <= 0)
        {
            return;
        }
        UnityAds.Instance.DoubleReward();
        _playerDataService.AddResource(_adMoneyType, _adMoneyCount);
        _adMoneyType = MoneyType.None;
        _adMoneyCount = 0;
        LeaveRoom();
    }

    private void OnResultDialogRewardShow(NotificationType notificationtype, object notificationparams)
    {
    }

    public void ShowRewards()
    {
        // Losers skip the rewards window and leave directly.
        if (!_isWinner.Value)
        {
            OnButtonExit();
            return;
        }
        _exitButton.interactable = true;
        FinalWindow.SetActive(false);
        RewardsWindow.SetActive(true);
        _continueButton.interactable = false;
    }

    public void OnButtonExit()
    {
        // Both auto game values are set to -1 before returning to the lobby and leaving the room.
        _renbeNoMultiplayerService.AutoGameLevel = -1;
        _renbeNoMultiplayerService.AutoGameMode = -1;
        UnityAds.Instance.BackToLobby();
        LeaveRoom();
    }

    private void LeaveRoom()
    {
        _renbeNoMultiplayerService.LeaveRoom();
        _exitButton.interactable = false;
        _continueButton.interactable = false;
    }

    private IEnumerator LoadMainMenu()
    {
        // Polls the scene load each frame and closes the dialog only after the main menu scene has
        // finished loading.
        AsyncOperation asyncOp = SceneManager.LoadSceneAsync((int)SceneIDType.MAIN_MENU);
        while (!asyncOp.isDone)
        {
            yield return null;
        }
        StartCoroutine(close(false));
    }
}
