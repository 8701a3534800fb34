/// <summary>
/// Two random streams: core for menus and data rolls, gameplay for match results. Range has an
/// exclusive upper bound, and an empty range (max &lt;= min) returns min.
/// </summary>
public class URandom
{
    public static URandom core = new URandom();
    public static URandom gameplay = new URandom();

    private readonly System.Random _random = new System.Random();

    public int Range(int min, int max)
    {
        if (max <= min)
            return min;

        return _random.Next(min, max);
    }
}
