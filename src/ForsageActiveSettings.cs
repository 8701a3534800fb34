/// <summary>
/// Ability settings adding a max-speed multiplier; 1 matches the reset value.
/// </summary>
public class ForsageActiveSettings : ActiveAbilitySettings
{
    public float speedMod = 1f;
}
