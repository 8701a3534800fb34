/// <summary>
/// Int wrapper used for values worth protecting (prices, rank, rating); here it just holds the value.
/// Prints as the plain number, since some views format it directly.
/// </summary>
public struct SafeInt
{
    private int _value;

    public SafeInt(int value)
    {
        _value = value;
    }

    public int GetValue()
    {
        return _value;
    }

    public override string ToString()
    {
        return _value.ToString();
    }
}
