/// <summary>
/// Ability settings carrying the special smoke bullet's parameters.
/// </summary>
public class SmokeBulletActiveSettings : ActiveAbilitySettings
{
    public BaseWeaponMotor.SpecialBulletParams specialBullet;
}
