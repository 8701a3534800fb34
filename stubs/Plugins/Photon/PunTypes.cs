// Stand-in for Photon PUN classic's small types: PhotonTargets, PunRPC, PhotonMessageInfo, PhotonStream, DisconnectCause, ClientState, PlayerProperties.
using System;

public enum PhotonTargets
{
    All = 0,
    Others = 1,
    MasterClient = 2,
    AllBuffered = 3,
    OthersBuffered = 4,
    AllViaServer = 5,
    AllBufferedViaServer = 6,
}

/// <summary>Marks a method that PhotonView.RPC may call.</summary>
[AttributeUsage(AttributeTargets.Method)]
public class PunRPC : Attribute { }

public struct PhotonMessageInfo
{
    private readonly PhotonPlayer _sender;
    private readonly double _timestamp;
    public readonly PhotonView photonView;

    public PhotonMessageInfo(PhotonPlayer player, double timestamp, PhotonView view)
    {
        _sender = player;
        _timestamp = timestamp;
        photonView = view;
    }

    public PhotonPlayer sender => _sender;
    public double timestamp => _timestamp;
}

/// <summary>Only the type of IPunObservable.OnPhotonSerializeView's argument; offline nothing is serialized.</summary>
public class PhotonStream
{
    public bool isWriting { get; }
    public bool isReading => !isWriting;
    public PhotonStream(bool write) { isWriting = write; }
}

public enum DisconnectCause
{
    DisconnectByServerUserLimit = 1042,
    ExceptionOnConnect = 1023,
    DisconnectByServerTimeout = 1041,
    DisconnectByServerLogic = 1043,
    Exception = 1026,
    InvalidAuthentication = 32767,
    MaxCcuReached = 32757,
    InvalidRegion = 32756,
    SecurityExceptionOnConnect = 1022,
    DisconnectByClientTimeout = 1040,
    InternalReceiveException = 1039,
    AuthenticationTicketExpired = 32753,
}

public enum ClientState
{
    Uninitialized, PeerCreated, Queued, Authenticated, JoinedLobby, DisconnectingFromMasterserver,
    ConnectingToGameserver, ConnectedToGameserver, Joining, Joined, Leaving, DisconnectingFromGameserver,
    ConnectingToMasterserver, QueuedComingFromGameserver, Disconnecting, Disconnected, ConnectedToMaster,
    ConnectingToNameServer, ConnectedToNameServer, DisconnectingFromNameServer, Authenticating,
}

/// <summary>Stand-in for the shooter kit's player-name helper.</summary>
public static class PlayerProperties
{
    public const string UserRole = "UserRole";

    /// <summary>The nick name, followed by the player's role (custom property "UserRole") when it has one.</summary>
    public static string NickNameAndRole(PhotonPlayer player)
    {
        var role = player.CustomProperties[UserRole] as string;
        return string.IsNullOrEmpty(role) ? player.NickName : player.NickName + " " + role;
    }
}
