using UnityEngine;

/// <summary>
/// A class for send global damage parameters, all other damage parameters (like bullet settings) send to the reciver in a method.
/// </summary>
public class DamageParams
{
    public float armorMod;      // modifer damage by armor type, set by BaseDamageZone
    public int damage;
    public int damageBonus;     // recived dmage from the bonuses
    public float damageMod;     // recived dmage from the bonuses
    public int sourcePhotonViewId;  // who is the sender

    public DamageParams()
    {
        armorMod = 1.0f;
        damage = 0;
        damageBonus = 0;
        damageMod = 1.0f;
    }

    public DamageParams(object[] objects)
    {
        Deserialize(objects);
    }

    /// <summary>
    /// Must match the element count in Serialize. Deserialize rejects shorter arrays.
    /// </summary>
    public const int ParamCount = 5;

    public object[] Serialize()
    {
        // This order is the wire format. Deserialize reads by index and casts to int, int, float,
        // float, int, so any change must be mirrored there.
        return new object[]
        {
            damage,
            damageBonus,
            damageMod,
            armorMod,
            sourcePhotonViewId
        };
    }

    public void Deserialize(object[] objects)
    {
        // On rejected input the fields stay at default zeros, so damage is 0 and CheckDamageParams
        // refuses it.
        if (objects == null || objects.Length < ParamCount)
        {
            Debug.LogError("DamageParams deserialization error");
            return;
        }

        damage = (int)objects[0];
        damageBonus = (int)objects[1];
        damageMod = (float)objects[2];
        armorMod = (float)objects[3];
        sourcePhotonViewId = (int)objects[4];
    }
}
