/// <summary>
/// Ability subclass adding nothing beyond the base initialisation and timing.
/// </summary>
public class WeaponActiveAbility : BaseActiveAbility
{
    public override void InitSettings(ActiveAbilitySettings activeAbilitySettings)
    {
        base.InitSettings(activeAbilitySettings);
    }
}
