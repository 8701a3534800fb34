using System.Collections;
using Hashtable = ExitGames.Client.Photon.Hashtable;
using Notifications;
using SeltaRia.Attributes;
using SeltaRia.Core;
using UI;
using UnityEngine;

/// <summary>
/// The running match. After the versus screen the player picks a launched weapon (TankChooseScreen,
/// "ITUC"), then a side (ChooseSideScreen); StartGameWithSide spawns the player's unit and the bot
/// through Photon at the sides' spawn points and the phase goes NotStarted -> Playing. The match
/// ends (GameEnd) when one side's unit dies or the mode's time is up; the result is left in
/// bl_UIReferences and the player properties, and ResultDialog follows.
/// </summary>
public class GameController : DIBehaviour
{
    public GamePhase phase;
    /// <summary>
    /// Spawn point of side A (0) and side B (1).
    /// </summary>
    public Transform[] spawnPoints;
    public string playerUnitPrefab = "Units/Player";
    public string botUnitPrefab = "Units/Bot";
    public float versusShowTime = 3f;
    public float resultDelay = 1f;

    [Inject] private IGameService _gameService;

    private bool _sideScreenShown;
    private bool _clockRunning;
    private float _timeLeft;

    public GameObject PlayerUnit { get; private set; }
    public GameObject BotUnit { get; private set; }

    protected override void Awake()
    {
        base.Awake();
        // The lobby paused Photon's messages until the level was there.
        PhotonNetwork.isMessageQueueRunning = true;
    }

    protected override void onAppInitialized()
    {
        base.onAppInitialized();
        _gameService.GameController = this;
        subscribe(NotificationType.StartGameWithSide, OnStartGameWithSide);
        subscribe(NotificationType.HealthPointsChange, OnHealthPointsChange);
        // The result dialog asks for the HUD to go.
        subscribe(NotificationType.HideGameScreen, (type, data) =>
            dispatch(NotificationType.CloseDialog, CloseDialogNotificationParams.Get(ViewName.GameScreen, true)));
        StartCoroutine(ShowTankChoose());
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (_gameService != null && _gameService.GameController == this)
            _gameService.GameController = null;
    }

    private IEnumerator ShowTankChoose()
    {
        yield return new WaitForSeconds(versusShowTime);
        // A match already under way (set up by other means) skips the choice.
        if (phase != GamePhase.NotStarted)
            yield break;
        dispatch(NotificationType.CloseDialog, CloseDialogNotificationParams.Get(ViewName.VersusScreen, true));
        dispatch(NotificationType.ShowDialog, ShowDialogNotificationParams.Get(ViewName.TankChooseScreen, DialogCreationOptions.None, (float)PhotonNetwork.time));
    }

    /// <summary>
    /// Photon callback: once the weapon is chosen ("ITUC"), the side is chosen.
    /// </summary>
    private void OnPhotonPlayerPropertiesChanged(object[] playerAndUpdatedProps)
    {
        if (_sideScreenShown || phase != GamePhase.NotStarted || !(PhotonNetwork.player.CustomProperties["ITUC"] is int weapon) || weapon == 0)
            return;
        _sideScreenShown = true;
        dispatch(NotificationType.ShowDialog, ShowDialogNotificationParams.Get(ViewName.ChooseSideScreen, DialogCreationOptions.None));
    }

    private void OnStartGameWithSide(NotificationType notificationType, object notificationParams)
    {
        if (phase != GamePhase.NotStarted)
            return;

        int side = notificationParams is int s && s == 1 ? 1 : 0;
        Team myTeam = side == 0 ? Team.Delta : Team.Recon;
        PhotonNetwork.player.SetCustomProperties(new Hashtable { { bl_RoomMenu.TeamKey, myTeam } });

        object idWeaponUpgrade = PhotonNetwork.player.CustomProperties["ITUC"];
        PlayerUnit = Spawn(playerUnitPrefab, side, idWeaponUpgrade);
        BotUnit = Spawn(botUnitPrefab, 1 - side, idWeaponUpgrade);
        if (BotUnit != null)
        {
            bl_AIShooterAgent bot = BotUnit.GetComponent<bl_AIShooterAgent>();
            if (bot != null)
            {
                bot.AIName = _gameService.GameMode.enemyPlayerName;
                bot.CurrentTeam = side == 0 ? Team.Recon : Team.Delta;
            }
        }

        _timeLeft = _gameService.GameMode.timeLimit;
        _clockRunning = true;
        phase = GamePhase.Playing;
        // The HUD comes with its view.
        if (Resources.Load<GameObject>("Views/" + ViewName.GameScreen) != null)
            dispatch(NotificationType.ShowDialog, ShowDialogNotificationParams.Get(ViewName.GameScreen, DialogCreationOptions.NoShroud));
    }

    private GameObject Spawn(string prefab, int side, object idWeaponUpgrade)
    {
        Transform point = spawnPoints != null && side < spawnPoints.Length ? spawnPoints[side] : transform;
        return PhotonNetwork.Instantiate(prefab, point.position, point.rotation, 0, new object[] { idWeaponUpgrade });
    }

    private void Update()
    {
        if (phase != GamePhase.Playing || !_clockRunning)
            return;

        _timeLeft -= Time.deltaTime;
        if (_timeLeft <= 0f)
            EndGame(_gameService.GameMode.GetWinnerOnTime(0, 0));
    }

    private void OnHealthPointsChange(NotificationType notificationType, object notificationParams)
    {
        BaseDamageHandler handler = notificationParams as BaseDamageHandler;
        if (phase != GamePhase.Playing || handler == null || handler.HitPoints > 0)
            return;

        if (BotUnit != null && handler.gameObject == BotUnit)
            EndGame(true);
        else if (PlayerUnit != null && handler.gameObject == PlayerUnit)
            EndGame(false);
    }

    /// <summary>
    /// Ends the match: true the local side won, false it lost, null a draw.
    /// </summary>
    public void EndGame(bool? win)
    {
        if (phase == GamePhase.GameEnd)
            return;
        phase = GamePhase.GameEnd;

        int myKills = win == true ? 1 : 0;
        int enemyKills = win == false ? 1 : 0;
        PhotonNetwork.player.SetCustomProperties(new Hashtable { { "Kills", myKills }, { "Deaths", enemyKills }, { "Score", myKills } });
        bl_AIShooterAgent bot = BotUnit != null ? BotUnit.GetComponent<bl_AIShooterAgent>() : null;
        if (bot != null)
        {
            bot.KillStatistics.IamKillCount = enemyKills;
            bot.KillStatistics.KillMeCount = myKills;
            bot.KillStatistics.Score = enemyKills;
        }

        bl_UIReferences references = bl_UIReferences.Instance ?? gameObject.AddComponent<bl_UIReferences>();
        references.winnerState = win;
        references.MyTeamResult = myKills;
        references.EnemyTeamResult = enemyKills;

        StartCoroutine(ShowResult());
    }

    private IEnumerator ShowResult()
    {
        yield return new WaitForSeconds(resultDelay);
        dispatch(NotificationType.ShowDialog, ShowDialogNotificationParams.Get(ViewName.ResultScreen, DialogCreationOptions.None));
    }
}
