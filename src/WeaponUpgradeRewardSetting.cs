using UnityEngine;

/// <summary>
/// Experience and skill points the player gets for upgrading a weapon to upgradeLevel, by the
/// weapon's rarity.
/// </summary>
[CreateAssetMenu(menuName = "Settings/" + "DB/WeaponUpgradeRewardSetting")]
public class WeaponUpgradeRewardSetting : ScriptableObject
{
    public int upgradeLevel;
    public int addExpOnCommon;
    public int addSkillPointsOnCommon;
    public int addExpOnUnCommon;
    public int addSkillPointsOnUnCommon;
    public int addExpOnRare;
    public int addSkillPointsOnRare;
    public int addExpOnEpic;
    public int addSkillPointsOnEpic;
}
