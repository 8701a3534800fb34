/*
 * Marks a collider as a hit zone whose armor modifier scales the damage before it is passed to the
 * nearest BaseDamageHandler among its parents.
 */
using System;
using UnityEngine;

[Serializable]
public class BaseDamageZoneSetting
{
    public DamageZoneTypes damageZoneType;
    public float armorMod = 1.0f;
}

public class BaseDamageZone : MonoBehaviour
{
    public DamageZoneTypes damageZoneType;
    public float armorMod = 1.0f;

    public DamageParams Damage(DamageParams damageParams)
    {
        damageParams.armorMod = armorMod;

        BaseDamageHandler damageHandler = GetComponentInParent<BaseDamageHandler>();

        // armorMod has already been written into the caller's params even when null is returned.
        if (damageHandler == null) return null;

        damageHandler.Damage(damageParams);
        return damageParams;
    }
}
