using UnityEngine;

/// <summary>
/// Design asset for one player rank; id is the rank number, reached at raiting points. The four
/// chests are the shop's chest offers at this rank (the first one is free).
/// </summary>
[CreateAssetMenu(menuName = "Settings/" + "DB/PlayerRankSetting")]
public class PlayerRankSetting : ScriptableObject
{
    public int id;
    public string rankName;
    public int raiting;
    public Color color = Color.white;
    /// <summary>
    /// How many of the four weapon-card shop slots are open at this rank.
    /// </summary>
    public int tankSlotCount;
    public ChestSetting chestShop1;
    public ChestSetting chestShop2;
    public ChestSetting chestShop3;
    public ChestSetting chestShop4;
    public MoneyType rewardMoneyType = MoneyType.Coins;
    public int rewardMoneyCount;
}
