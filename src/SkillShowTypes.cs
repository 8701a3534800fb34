/// <summary>
/// тип отображениия скила
/// Simple - показывать так как есть, можно взять из SO_SkillCommonData
/// Percent - этот навык в процентах грузится из SO_SkillPerPers
/// </summary>
public enum SkillShowTypes : int
{
    /// <summary>
    /// Simple is 0, so an unset value shows the skill as it is. Percent is 1.
    /// </summary>
    Simple = 0,

    Percent
}
