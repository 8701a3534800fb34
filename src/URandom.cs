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

    /// <summary>
    /// A random entry; none (null or empty) gives an empty string.
    /// </summary>
    public string Pick(string[] items)
    {
        return items == null || items.Length == 0 ? string.Empty : items[Range(0, items.Length)];
    }
}
