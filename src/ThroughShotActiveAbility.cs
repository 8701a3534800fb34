/// <summary>
/// Fires a single through-shot bullet when activated. Init casts the settings to
/// ThroughShotActiveSettings, keeps their bullet parameters, and pre-caches the bullet prefab if
/// named. It then locates the weapon controller among its parents. Without that controller,
/// activation fires nothing, though the timers still run.
/// </summary>
public class ThroughShotActiveAbility : BaseActiveAbility
{
    private BaseWeaponController _baseWeaponController;

    private BaseWeaponMotor.SpecialBulletParams _specialBullet;

    public override void InitSettings(ActiveAbilitySettings activeAbilitySettings)
    {
        base.InitSettings(activeAbilitySettings);

        _specialBullet = ((ThroughShotActiveSettings) activeAbilitySettings).specialBullet;
        if (!string.IsNullOrEmpty(_specialBullet.bulletPrefab))
            BaseWeaponMotor.CacheBullet(BaseWeaponMotor.GetFullBulletName(_specialBullet.bulletPrefab));

        _baseWeaponController = GetComponentInParent<BaseWeaponController>();
    }

    protected override void OnAbilityActivate()
    {
        if (_baseWeaponController != null)
        {
            _specialBullet.count = 1;
            _baseWeaponController.FireSpecialBullet(_specialBullet);
        }
    }

    protected override void OnAbilityDeactivate()
    {
    }

    protected override void OnAbilityReady()
    {
    }
}
