/*
 * Plays the weapon's shot effect at the current muzzle's position and rotation, taking the muzzle
 * from the BaseWeaponMotor on the same object, which it looks up once and caches.
 */
using UnityEngine;

public class BaseWeaponAnimation : MonoBehaviour
{
    public EffectTypes shotEffectType;
    public EffectTypes waveEffectType;
    private BaseWeaponMotor _baseWeaponMotor;

    public BaseWeaponMotor BaseWeaponMotor
    {
        get
        {
            return _baseWeaponMotor ?? (_baseWeaponMotor = GetComponent<BaseWeaponMotor>());
        }
    }

    public void Fire()
    {
        ManagerFX.instance.PlayEffect(shotEffectType, BaseWeaponMotor.GetMuzzle().transform.position,
            BaseWeaponMotor.GetMuzzle().transform.eulerAngles, 0, true, false, 0, false, null);
    }
}
