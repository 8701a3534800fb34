using UnityEngine.AI;

public class ObstacleDamageHandler : BaseDamageHandler
{
}
