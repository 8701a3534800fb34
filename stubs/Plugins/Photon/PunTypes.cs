// Stand-in for Photon PUN classic's small types: PhotonTargets, PunRPC, PhotonMessageInfo, PhotonStream, DisconnectCause, ClientState, PlayerProperties.
using System;

public enum PhotonTargets
{
    All = 0,
    Others = 1,
    MasterClient = 2,
    AllBuffered = 3,
    AllViaServer = 5,
    AllBufferedViaServer = 6,
}

/// <summary>Marks a method that PhotonView.RPC may call.</summary>
[AttributeUsage(AttributeTargets.Method)]
public class PunRPC : Attribute { }

public struct PhotonMessageInfo
{
    private readonly PhotonPlayer _sender;
    public readonly PhotonView photonView;

    public PhotonMessageInfo(PhotonPlayer player, PhotonView view)
    {
        _sender = player;
        photonView = view;
    }

    public PhotonPlayer sender => _sender;
}

/// <summary>Only the type of IPunObservable.OnPhotonSerializeView's argument; offline nothing is serialized.</summary>
public class PhotonStream { }

public enum DisconnectCause
{
    ExceptionOnConnect = 1023,
    DisconnectByServerTimeout = 1041,
}

public enum ClientState
{
    PeerCreated, Joined, Disconnected, ConnectedToMaster,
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
