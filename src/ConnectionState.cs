/// <summary>
/// Possible connection states. Mostly used for info and error handling.
/// </summary>
public enum ConnectionState
{
    /// <summary>The peer is not connected and not trying to connect. Impossible to raise operations.</summary>
    Disconnected = 0,

    /// <summary>The peer is trying to establish a connection to the Photon Server. Some messages for transport layer handshake and setup needed by low level photon might be exchanged.</summary>
    Connecting = 1,

    /// <summary>The client sent an (application-) Initialize to the server and did not receive a response so far. Not Connected from an Application perspective. Messages for sanity (of GameID etc.) will be exchanged.</summary>
    InitializingApplication = 4,

    /// <summary>The peer is connected to the Photon Server. The application can do operations and receive events.</summary>
    Connected = 2,

    /// <summary>The peer is about to disconnect and will not own any resources (e.g. sockets) anymore.</summary>
    Disconnecting = 3
}
