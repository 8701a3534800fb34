/*
 * Editor-creatable asset pairing an ability type with reload and duration times, both 10 by
 * default.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Settings/" + "Ability/" + "Setting")]
public class ActiveAbilitySettings : ScriptableObject
{
    public BaseActiveAbility.AbilityTypes abilityType;
    public float reloadTime = 10f;
    public float durationTime = 10f;
}
