
/// <summary>
/// Uses BaseDamageHandler unchanged, adding no behavior of its own.
/// </summary>
public class ObstacleDamageHandler : BaseDamageHandler
{
}
