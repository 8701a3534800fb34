// Stand-in for Photon PUN classic's PhotonPlayer: the local player with its nick name and custom properties (offline, the only one).
using ExitGames.Client.Photon;

public class PhotonPlayer
{
    public int ID { get; internal set; }
    public bool IsLocal { get; }
    public string NickName { get; set; }
    public Hashtable CustomProperties { get; } = new Hashtable();
    public bool IsMasterClient => PhotonNetwork.isMasterClient && IsLocal;

    public PhotonPlayer(bool isLocal, int actorID, string name)
    {
        IsLocal = isLocal;
        ID = actorID;
        NickName = name ?? "";
    }

    /// <summary>
    /// Merges the properties into CustomProperties (a null value removes its key), then calls
    /// OnPhotonPlayerPropertiesChanged(object[] { player, properties }) on the scene's MonoBehaviours, as PUN offline does.
    /// expectedValues and webForward have no effect offline.
    /// </summary>
    public void SetCustomProperties(Hashtable propertiesToSet, Hashtable expectedValues = null, bool webForward = false)
    {
        if (propertiesToSet == null) return;
        foreach (var kv in propertiesToSet)
        {
            if (!(kv.Key is string)) continue; // PUN keeps string keys only
            if (kv.Value == null) CustomProperties.Remove(kv.Key);
            else CustomProperties[kv.Key] = kv.Value;
        }
        PhotonNetwork.SendMonoMessage("OnPhotonPlayerPropertiesChanged", this, propertiesToSet);
    }

    public override string ToString() => string.Format("#{0:00} '{1}'{2}", ID, NickName, IsMasterClient ? " (master)" : "");
}
