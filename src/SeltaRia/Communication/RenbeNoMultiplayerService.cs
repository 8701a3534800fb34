using System.Collections.Generic;
using ExitGames.Client.Photon;
using SeltaRia.Attributes;
using SeltaRia.Core;
using UnityEngine;

/// <summary>
/// Rooms and levels over Photon: connects when it runs, so the lobby starts connected.
/// The room properties hold the level and mode it was made for; before joining, the local player's
/// properties carry its name, rating ("PR"), launched weapon count ("TC") and weapon upgrade ids
/// ("ITUS0".."ITUS&lt;TC-1&gt;"), with the match values (chosen weapon "ITUC", team, score) reset.
/// Leaving the room returns to the main menu.
/// </summary>
public class RenbeNoMultiplayerService : Service, IRenbeNoMultiplayerService
{
    public enum ReasonCloseRoom
    {
        None,
        NotExist,
        Closed,
        Full
    }

    private const string LEVEL_PROPERTY = "level";
    private const string MODE_PROPERTY = "mode";

    public int AutoGameLevel { get; set; } = -1;
    public int AutoGameMode { get; set; } = -1;

    private string _lastRoomName;

    [Inject] private IPlayerDataService _playerDataService;
    [Inject] private ILevelLoaderService _levelLoaderService;

    public override void run()
    {
        base.run();
        Connect();
    }

    public ReasonCloseRoom CheckCloseRoomForJoin(string roomName)
    {
        foreach (var roomInfo in PhotonNetwork.GetRoomList())
        {
            if (roomInfo.Name != roomName)
                continue;
            if (!roomInfo.IsOpen)
                return ReasonCloseRoom.Closed;
            return roomInfo.PlayerCount >= roomInfo.MaxPlayers ? ReasonCloseRoom.Full : ReasonCloseRoom.None;
        }
        return ReasonCloseRoom.NotExist;
    }

    public void Connect()
    {
        if (!PhotonNetwork.connected)
            PhotonNetwork.ConnectUsingSettings(PhotonNetwork.gameVersion);
    }

    public void SwitchToOffline()
    {
        PhotonNetwork.offlineMode = true;
    }

    public void Disconnect()
    {
        PhotonNetwork.Disconnect();
    }

    public void LeaveRoom()
    {
        if (PhotonNetwork.inRoom)
            PhotonNetwork.LeaveRoom();
    }

    public void CloseCurrentRoomForOtherPlayers()
    {
        if (PhotonNetwork.inRoom)
            PhotonNetwork.room.IsOpen = false;
    }

    public void OpenCurrentRoomForOtherPlayers()
    {
        if (PhotonNetwork.inRoom)
            PhotonNetwork.room.IsOpen = true;
    }

    /// <summary>
    /// Joining answers at once, so there is never a cycle of retries to stop.
    /// </summary>
    public void StopRandomJoinCycle()
    {
    }

    /// <summary>
    /// Joins a room for an arena the player's rank allows: the player's chosen level when allowed,
    /// else the level asked for when allowed, else the first allowed one.
    /// </summary>
    public void JoinRandomRoom(int gameLevel, int gameMode, int deep)
    {
        int level = ChooseLevel(gameLevel, _playerDataService.SelectedIdLevel, _playerDataService.Rank);
        AutoGameLevel = level;
        AutoGameMode = gameMode;
        SetLocalPlayerProperties();
        PhotonNetwork.JoinRandomRoom(roomProperties(level, gameMode), 2);
    }

    public static int ChooseLevel(int askedLevel, int selectedLevel, int playerRank)
    {
        List<int> allowed = new List<int>();
        foreach (GameArenaRecord arena in DBManager.gameArenaPlayerRankTable.GetAllGameArenasByPlayerRank(playerRank))
            allowed.Add(arena.idScene);

        if (allowed.Contains(selectedLevel))
            return selectedLevel;
        if (allowed.Count == 0 || allowed.Contains(askedLevel))
            return askedLevel;
        return allowed[0];
    }

    private void SetLocalPlayerProperties()
    {
        PhotonNetwork.playerName = _playerDataService.PlayerName;
        Hashtable properties = new Hashtable
        {
            { "PR", _playerDataService.Raiting },
            { "ITUC", 0 },
            { "WT", 0f },
            { bl_RoomMenu.TeamKey, Team.None },
            { "Kills", 0 },
            { "Deaths", 0 },
            { "Score", 0 }
        };
        int count = 0;
        foreach (int idWeaponUpgrade in _playerDataService.WeaponList)
        {
            if (idWeaponUpgrade > 0)
                properties["ITUS" + count++] = idWeaponUpgrade;
        }
        properties["TC"] = count;
        PhotonNetwork.player.SetCustomProperties(properties);
    }

    public void CreateRoom(int gameMap, int gameMode, string roomName, int roundDuration = 5, int maxPlayerCount = 2, string password = "")
    {
        _lastRoomName = roomName;
        PhotonNetwork.CreateRoom(roomName,
            new RoomOptions { MaxPlayers = (byte)maxPlayerCount, CustomRoomProperties = roomProperties(gameMap, gameMode) },
            null);
    }

    public void JoinRoom(string roomName)
    {
        _lastRoomName = roomName;
        PhotonNetwork.JoinRoom(roomName);
    }

    public bool IsLastRoomNameExist()
    {
        return !string.IsNullOrEmpty(_lastRoomName);
    }

    public bool JoinToLastRoom()
    {
        if (!IsLastRoomNameExist())
            return false;
        JoinRoom(_lastRoomName);
        return true;
    }

    public int GetViewIDByTransform(Transform t)
    {
        var view = t.GetComponent<PhotonView>();
        return view != null ? view.viewID : 0;
    }

    public Transform GetTransformByViewID(int viewID)
    {
        var view = PhotonView.Find(viewID);
        return view != null ? view.transform : null;
    }

    /// <summary>
    /// Loads the level of the current room.
    /// </summary>
    public void LoadTargetLevel()
    {
        _levelLoaderService.LoadLevel((int)PhotonNetwork.room.CustomProperties[LEVEL_PROPERTY], true);
    }

    /// <summary>
    /// Photon callback: out of the match's room, back to the lobby.
    /// </summary>
    private void OnLeftRoom()
    {
        PhotonNetwork.isMessageQueueRunning = true;
        if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex != (int)SceneIDType.MAIN_MENU)
            UnityEngine.SceneManagement.SceneManager.LoadScene((int)SceneIDType.MAIN_MENU);
    }

    private static Hashtable roomProperties(int gameLevel, int gameMode)
    {
        return new Hashtable { { LEVEL_PROPERTY, gameLevel }, { MODE_PROPERTY, gameMode } };
    }
}
