/// <summary>
/// Speed-boost ability. At init it casts the settings to ForsageActiveSettings for the speed
/// multiplier and finds the tank controller up the hierarchy. Activation sets the controller's
/// maxSpeedMod to that multiplier, and deactivation resets it to 1.
/// </summary>
public class ForsageActiveAbility : BaseActiveAbility
{
    private RTC_TankController _rtcTankController;
    private float _speedMod;

    public override void InitSettings(ActiveAbilitySettings activeAbilitySettings)
    {
        base.InitSettings(activeAbilitySettings);

        _speedMod = ((ForsageActiveSettings)activeAbilitySettings).speedMod;
        _rtcTankController = GetComponentInParent<RTC_TankController>();
    }

    protected override void OnAbilityActivate()
    {
        base.OnAbilityActivate();

        if (_rtcTankController != null)
        {
            _rtcTankController.maxSpeedMod = _speedMod;
        }
    }

    protected override void OnAbilityDeactivate()
    {
        base.OnAbilityDeactivate();

        if (_rtcTankController != null)
        {
            _rtcTankController.maxSpeedMod = 1f;
        }
    }
}
