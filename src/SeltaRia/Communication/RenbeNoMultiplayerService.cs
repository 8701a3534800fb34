using ExitGames.Client.Photon;
using SeltaRia.Core;
using UnityEngine;

/// <summary>
/// Rooms and levels over Photon: connects when it runs, so the lobby starts connected.
/// The room properties hold the level and mode it was made for.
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

    public void JoinRandomRoom(int gameLevel, int gameMode, int deep)
    {
        PhotonNetwork.JoinRandomRoom(roomProperties(gameLevel, gameMode), 2);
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
        PhotonNetwork.LoadLevel((int)PhotonNetwork.room.CustomProperties[LEVEL_PROPERTY]);
    }

    private static Hashtable roomProperties(int gameLevel, int gameMode)
    {
        return new Hashtable { { LEVEL_PROPERTY, gameLevel }, { MODE_PROPERTY, gameMode } };
    }
}
