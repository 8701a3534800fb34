/// <summary>
/// Lobby type affects how OpJoinLobby behaves. See: https://doc.photonengine.com/en/realtime/current/lobbies/lobbies-and-matchmaking
/// </summary>
public enum LobbyType : byte
{
    /// <summary>Default Lobby: It is used, when you don't create rooms with CreateRoom().</summary>
    Default = 0,
    /// <summary>A server-level optimization which requires changes to the server's config.</summary>
    SqlLobby = 2,
    /// <summary>A client-level optimization which avoids lobby broadcasts from one node to the whole matchmaking cluster.</summary>
    AsyncRandomLobby = 3,
}
