using ExitGames.Client.Photon;


/// <summary>Defines the byte codes and default keys for the Secure Communication Layer.</summary>
public static class EncryptionDataParameters
{
    /// <summary>The current mode to secure communication.</summary>
    public const byte Mode = 0;

    /// <summary>The first secret (exchange public key, client to master).</summary>
    public const byte Secret1 = 1;

    /// <summary>The second secret (exchange public key, master to client).</summary>
    public const byte Secret2 = 2;
}

/// <summary>Defines the options for encryption modes supported in PUN.</summary>
public enum EncryptionMode
{
    /// <summary>Datagram encryption means that encryption is only done when every outgoing package gets encrypted just before it is sent.</summary>
    DatagramEncryption = 10,

    /// <summary>Payload encryption means that the payload of every message is decoded/encoded as needed.</summary>
    PayloadEncryption = 0
}
