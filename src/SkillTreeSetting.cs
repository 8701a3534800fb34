using System;
using UnityEngine;

/// <summary>
/// Design asset for one skill of the mastery tree. The item's inventory count is the skill's level;
/// its cardCost and cost are the skill-point and coin prices of the first level, grown by the two
/// progress factors per level. code is the SkillItem code in the view.
/// </summary>
[CreateAssetMenu(menuName = "Settings/" + "DB/SkillTreeSetting")]
public class SkillTreeSetting : ScriptableObject
{
    public int id;
    public ItemSetting itemSetting;
    public string code;
    public int playerLevel;
    public int spent;
    public float skillCostProgress = 1f;
    public float moneyCostProgress = 1f;
    public int maxSkillLevel;
    public SkillBlockTypes skillBlockType;
    public int prevBlockSpent;
    public SkillSetting[] skillSettings;
}

/// <summary>
/// One stat a skill changes, with its value curve.
/// </summary>
[Serializable]
public class SkillSetting
{
    public SkillType skillType;
    public float startValue;
    public float stepValue;
    public SkillTable.SkillProgressTypes skillProgressType;
    public SkillTable.SkillProgressTypes skillApplyType;
    public SkillShowTypes skillShowType;
}
