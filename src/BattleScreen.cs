/*
 * Runs the lobby screen. It fills the chest slots from the user's saved slots and animates a
 * just-won chest into its slot. It polls ad readiness to show a free-gold button, and raises or
 * clears a connection alert as the Photon connection changes. When battle is pressed, it picks a
 * random arena for the player's rank, joins a random room, waits for the join and then loads the
 * level. _freeGoldCorrotine tracks the one running ad poll. _connectingToRoom blocks repeat battle
 * clicks until a join fails. ResultDialog.FreeSlot tells InitChests which slot holds a newly won
 * chest.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UI;
using UI.Dialogs;
using Notifications;
using SeltaRia;
using SeltaRia.Core;
using SeltaRia.Attributes;
using SeltaRia.Game;
using UnityEngine.UI;

public class BattleScreen : BaseDialogController
{
	[Inject]
	private GameSettings _gameSettings;
    [Inject]
    private IPlayerDataService _playerDataService;
    [Inject]
    private IRenbeNoMultiplayerService _renbeNoMultiplayerService;
    [Inject]
    private IDialogsService _dialogsService;

    [SerializeField]
    private Button _toBattleButton;
	[SerializeField]
	private LobbyBoxItem[] _boxItems;
    [SerializeField]
    private GameObject _freeGoldButton;
    [SerializeField]
    private BoxWin _boxWin;

    [SerializeField]
    private GameObject[] _cheatButtons;
    

	private bool _connectingToRoom;
	private IEnumerator _freeGoldCorrotine;

    private bool _lastConnected = true;

	protected void Start () 
	{
		// Cheat buttons always start hidden.
		foreach (var button in _cheatButtons)
		{
			button.SetActive(false);
		}
	}

	protected override void onAppInitialized ()
	{
		base.onAppInitialized ();
        // Subscribing before InitChests lets later slot updates redraw the chests through the same
        // path.
        subscribe (NotificationType.UpdateCaseSlots, OnUpdateCaseSlots);
        dispatch (NotificationType.SitchToLobbyCamera);
        dispatch (NotificationType.CloseDialog, CloseDialogNotificationParams.Get (ViewName.LoadingScreen, false));
		InitChests ();
        // Runs as a coroutine so the rank check waits one frame.
        StartCoroutine(TryShowRankUpgradeScreen());
        StartUpdateFreeGold();
    }
    
	protected override void OnDisable () 
	{
        StopUpdateFreeGold();
    }

    public void FreeGold()
    {
        if(UnityAds.Instance.FreeGoldReady)
        {
            _freeGoldButton.SetActive(false);
            StopUpdateFreeGold();
            // Removing the handler before adding it keeps AdResult attached once, even after
            // repeated taps.
            UnityAds.Instance.AdResult -= AdResult;
            UnityAds.Instance.AdResult += AdResult;
            UnityAds.Instance.FreeGold();
        }
        else
        {
            _freeGoldButton.SetActive(false);
            // When no ad is ready, the tap only hides the button and restarts polling, which shows
            // the button again once an ad becomes ready.
            StartUpdateFreeGold();
        }
    }
    private void StartUpdateFreeGold()
    {
        // Stopping first means only one poll runs and the field always tracks it.
        StopUpdateFreeGold();
        _freeGoldCorrotine = UpdateFreeGold();
        StartCoroutine(_freeGoldCorrotine);
    }
    private void StopUpdateFreeGold()
    {
        if(_freeGoldCorrotine != null)
        {
            StopCoroutine(_freeGoldCorrotine);
            _freeGoldCorrotine = null;
        }
    }

    /// <summary>
    /// The first check comes 1 s after start and later checks come every 11 s (1 s plus 10 s). For
    /// example, if no ad is ready at t=1, the next check is at t=12. Once an ad is ready the button
    /// stays shown, and the field is cleared so a later Stop does not target a finished routine.
    /// </summary>
    private IEnumerator UpdateFreeGold()
    {
        while (true)
        {
            yield return new WaitForSeconds(1f);
            bool readyState = UnityAds.Instance.FreeGoldReady;
            _freeGoldButton.SetActive(readyState);
            if (readyState)
            {
                _freeGoldCorrotine = null;
                yield break;
            }
            yield return new WaitForSeconds(10f);
        }
    }

    private void AdResult(UnityEngine.Advertisements.ShowResult showResult)
    {
        // Unsubscribes itself so one ad result is handled once. Polling restarts whatever the
        // outcome, but only a Finished ad grants 10 gems; a skipped or failed ad gives nothing.
        UnityAds.Instance.AdResult -= AdResult;
        StartUpdateFreeGold();
        if(showResult == UnityEngine.Advertisements.ShowResult.Finished)
        {
            _playerDataService.AddResource(MoneyType.Gems, 10);
        }
    }

    private IEnumerator TryShowRankUpgradeScreen()
    {
        yield return null;
        // Needs a positive OldRank, so with OldRank 0 the ranks screen is never shown, even after
        // a rank increase.
        if (_playerDataService.OldRank > 0 && _playerDataService.Rank > _playerDataService.OldRank)
        {
            dispatch(NotificationType.ShowDialog, 
                ShowDialogNotificationParams.Get(ViewName.RanksScreen, DialogCreationOptions.None, null));
        }
    }

    private void OnUpdateCaseSlots(NotificationType notificationtype, object notificationparams)
    {
        InitChests ();
    }
	
	/// <summary>
	/// In the slot equal to ResultDialog.FreeSlot, the box item is drawn empty while _boxWin plays
	/// the won chest's prefab from that slot's case image. The Completed callback then puts the
	/// chest in place. With FreeSlot -1 no slot matches and every slot is filled directly. In test
	/// mode slot 0 is always treated as the won slot.
	/// </summary>
	private void InitChests () 
	{
        ChestRecord wonChestRecord = null;
        int freeChestId = 0;

        if (_boxWin.TestMode)
            ResultDialog.FreeSlot = 0;

        for (int i = 0; i < _boxItems.Length; i++)
        {
            int chestId = UserDBManager.user.GetChestInSlot(i);
            if (i == ResultDialog.FreeSlot)
            {
                freeChestId = chestId;
                _boxItems[i].SetChest(0);
                wonChestRecord = DBManager.chestTable.GetRecordById<ChestRecord>(chestId);
            }
            else
            {
                _boxItems[i].SetChest(chestId);
            }
        }

        // If no chest record is found for the id, no animation runs and that slot stays empty
        // until the next redraw.
        if(wonChestRecord != null)
        {
            _boxWin.SetAnimation(_boxItems[ResultDialog.FreeSlot]._caseImage.transform, wonChestRecord.prefabName);
            // Clearing Completed first leaves only this redraw's callback.
            _boxWin.Completed = null;
            // Copied to a local because FreeSlot is reset to -1 below, before the callback runs.
            int slot = ResultDialog.FreeSlot;
            _boxWin.Completed += () => ChestCompled(slot, freeChestId);
        }

        ResultDialog.FreeSlot = -1;
    }

    private void ChestCompled(int freeSlot, int chestId)
    {
        _boxItems[freeSlot].SetChest(chestId);
    }

    private void Update()
    {
        // Acts only when the connection state changes. _lastConnected starts true, so a screen
        // that opens while disconnected raises the alert on its first frame.
        if(_lastConnected != PhotonNetwork.connected)
        {
            _lastConnected = PhotonNetwork.connected;
            if(_lastConnected == false)
            {
                // If an alert is already on top, no second one is added. _lastConnected has
                // already been updated, so this loss is not handled again later.
                if(_dialogsService.GetLastDialog() is AlertDialog)
                    return;
                dispatch(NotificationType.CloseDialog, CloseDialogNotificationParams.Get(ViewName.Alert, true));
                var alertParams = new ShowAlertNotificationParams
                {
                    TitleAlignment = TextAnchor.MiddleCenter,
                    BodyAlignment = TextAnchor.MiddleCenter,
                    AlertType = UI.Dialogs.AlertDialogType.None,
                    Title = "Error",
                    Body = "Connection Lost. Reconecting...",
                    PositiveButtonText = "OK",
                };
                dispatch(NotificationType.ShowAlert, alertParams);
            }
            else if (_dialogsService.GetLastDialog() is AlertDialog)
            {
                dispatch(NotificationType.CloseDialog, CloseDialogNotificationParams.Get(ViewName.Alert, true));
            }
        }
        // F4 makes a bet at the current rating and settles it as won; in a development build only.
        if (Debug.isDebugBuild && Input.GetKeyDown(KeyCode.F4))
        {
            UserDBManager.user.MakeBet(UserDBManager.user.Current.playerRaiting.GetValue());
            UserDBManager.user.LiquidateBet(true);
        }

    }
	

	public void OnToBattleButtonClick () 
	{

        // Guards against double taps; only ConnectToRoom clears the flag, and only when the
        // connection drops.
        if (_connectingToRoom)
			return;

		_connectingToRoom = true;

        dispatch(NotificationType.ShowDialog, ShowDialogNotificationParams.Get(ViewName.VersusScreen  , DialogCreationOptions.DisplayWithoutAnimation | DialogCreationOptions.NoShroud | DialogCreationOptions.DontRemoveOnSceneChange));

		// Only arenas allowed for the player's current rank are candidates for the random pick.
		var gameArenas = DBManager.gameArenaPlayerRankTable.GetAllGameArenasByPlayerRank(UserDBManager.user.Current.playerRank.GetValue());

		int levelIndex = URandom.core.Range (0, gameArenas.Count);
		_renbeNoMultiplayerService.JoinRandomRoom(gameArenas[levelIndex].idScene, 0, 6);

		StartCoroutine(ConnectToRoom());
	}

	private IEnumerator ConnectToRoom()
	{
		// Waits each frame until Photon reports the joined room; a failed join or a dropped
		// connection ends the wait and closes the versus screen, so the button works again.
		while(PhotonNetwork.room == null)
		{
			if (!PhotonNetwork.connected)
			{
				_connectingToRoom = false;
				dispatch (NotificationType.CloseDialog, CloseDialogNotificationParams.Get (ViewName.VersusScreen, true));
				yield break;
			}
			yield return null;
		}

		// Once the room is joined, the lobby panels are closed before the level loads.
		dispatch (NotificationType.CloseDialog, CloseDialogNotificationParams.Get (ViewName.MainMenuPanel,false));
		dispatch (NotificationType.CloseDialog, CloseDialogNotificationParams.Get (ViewName.TopPanel,false   ));
		dispatch (NotificationType.CloseDialog, CloseDialogNotificationParams.Get (ViewName.BattleScreen,false));

		PhotonNetwork.isMessageQueueRunning = false; // One-time switch to start level

        _renbeNoMultiplayerService.LoadTargetLevel();
            
	}

	public void OnRandomUpgradeClick () 
	{
		
	}

	public void OnRandomBoxClick () 
	{
		
	}

	public void OnRatingPanelClick () 
	{
		// Opens the ranks screen on demand; TryShowRankUpgradeScreen opens the same screen
		// automatically.
		dispatch(NotificationType.ShowDialog, ShowDialogNotificationParams.Get(ViewName.RanksScreen  , DialogCreationOptions.None));
	}
}
