// Stand-in for the MFPS shooter kit's bl_RoomMenu: the local player's team, read from its "Team" custom property.
using UnityEngine;

public class bl_RoomMenu : MonoBehaviour
{
    public const string TeamKey = "Team";

    /// <summary>The local player's "Team" property (a Team or its number); Team.None when unset.</summary>
    public Team MyTeam
    {
        get
        {
            object team = PhotonNetwork.player.CustomProperties[TeamKey];
            if (team is Team t) return t;
            if (team is int i) return (Team)i;
            return Team.None;
        }
    }
}
