/// <summary>
/// A count range shown in chest previews; zero to zero means nothing to show.
/// </summary>
public struct MinMaxData
{
    public int minCount;
    public int maxCount;

    public bool IsZero()
    {
        return minCount == 0 && maxCount == 0;
    }
}
