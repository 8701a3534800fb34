/// <summary>
/// Int-backed shop tabs: Tanks is 0, Chests is 1, Bank is 2.
/// </summary>
public enum ShopTab : int {
    Tanks,
    Chests,
    Bank,
}
