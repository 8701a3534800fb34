/*
 * Contract for online play: connecting or going offline, creating, joining and leaving rooms,
 * random-join cycles, and mapping view IDs to Unity Transforms.
 */
using UnityEngine;
using SeltaRia.Core;

public interface IRenbeNoMultiplayerService : IService
{
    int AutoGameLevel { get; set; }
    int AutoGameMode { get; set; }

    RenbeNoMultiplayerService.ReasonCloseRoom CheckCloseRoomForJoin(string roomName);

    void Connect();
    void SwitchToOffline();
    void Disconnect();
    void LeaveRoom();
    void CloseCurrentRoomForOtherPlayers();
    void OpenCurrentRoomForOtherPlayers();
    void StopRandomJoinCycle();
    void JoinRandomRoom(int gameLevel, int gameMode, int deep);
    /// <summary>
    /// Calls made through this interface take their default values from this declaration: 5 for
    /// roundDuration and 2 for maxPlayerCount.
    /// </summary>
    void CreateRoom(int gameMap, int gameMode, string roomName, int roundDuration = 5, int maxPlayerCount = 2, string password = "");
    void JoinRoom(string roomName);
    bool IsLastRoomNameExist();
    bool JoinToLastRoom();
    int GetViewIDByTransform(Transform t);
    Transform GetTransformByViewID(int viewID);
    void LoadTargetLevel();
}
