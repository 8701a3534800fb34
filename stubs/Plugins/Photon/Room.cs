// Stand-in for Photon PUN classic's RoomInfo/Room/RoomOptions/TypedLobby: the local offline room and its settings.
using ExitGames.Client.Photon;

public class RoomInfo
{
    public string Name { get; }
    public Hashtable CustomProperties { get; } = new Hashtable();
    /// <summary>
    /// These three setters only store; in PUN classic they exist on Room alone and send the change
    /// to the server.
    /// </summary>
    public int MaxPlayers { get; set; }
    public bool IsOpen { get; set; } = true;
    public bool IsVisible { get; set; } = true;
    public virtual int PlayerCount { get; }

    public RoomInfo(string name, Hashtable properties)
    {
        Name = name;
        CustomProperties.Merge(properties);
    }
}

public class Room : RoomInfo
{
    /// <summary>Offline the room holds only the local player.</summary>
    public override int PlayerCount => 1;

    public Room(string roomName, RoomOptions options)
        : base(roomName, options?.CustomRoomProperties)
    {
        if (options == null) return;
        MaxPlayers = options.MaxPlayers;
        IsOpen = options.IsOpen;
        IsVisible = options.IsVisible;
    }

    public override string ToString() => string.Format("Room: '{0}' {1},{2} {3}/{4} players.", Name,
        IsVisible ? "visible" : "hidden", IsOpen ? "open" : "closed", PlayerCount, MaxPlayers);
}

public class RoomOptions
{
    public byte MaxPlayers;
    public bool IsOpen = true;
    public bool IsVisible = true;
    public Hashtable CustomRoomProperties;
}

public class TypedLobby { }
