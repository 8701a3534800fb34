/// <summary>
/// Ability settings carrying the through-shot bullet's parameters.
/// </summary>
public class ThroughShotActiveSettings : ActiveAbilitySettings
{
    public BaseWeaponMotor.SpecialBulletParams specialBullet;
}
