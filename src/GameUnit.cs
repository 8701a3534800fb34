/// <summary>
/// Pairs a GameUnitTracker with its GameObject's PhotonView, fetched once at construction.
/// </summary>
public class GameUnit
{
    public GameUnitTracker gameUnitTracker;
    public PhotonView photonView;

    public GameUnit(GameUnitTracker iGameUnitTracker)
    {
        gameUnitTracker = iGameUnitTracker;
        photonView = iGameUnitTracker.GetComponent<PhotonView>();
    }
}
