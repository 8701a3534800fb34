/*
 * Builds a weapon's active abilities from network instantiation data. Once the app is initialized
 * it reads a weapon upgrade id from the photon view and looks up that upgrade's ability settings.
 * For each setting it creates a child GameObject carrying the matching ability component and
 * initialises it from that setting. Any abilities from a previous load are destroyed first, and
 * the resulting list is exposed through ActiveAbilities.
 */
using System.Collections.Generic;
using UnityEngine;
using SeltaRia.Attributes;
using SeltaRia.Core;

public class AbilityController : DIPhotonBehaviour
{
    private List<BaseActiveAbility> _activeAbilities;

    [Inject] protected IPlayerDataService _playerDataService;

    public List<BaseActiveAbility> ActiveAbilities => _activeAbilities;

    protected override void onAppInitialized()
    {
        base.onAppInitialized();

        // With no instantiation data nothing is loaded and _activeAbilities stays null, so
        // ActiveAbilities returns null rather than an empty list.
        if (photonView.instantiationData == null) return;

        // The first instantiation data item must be a boxed int weapon upgrade id, or the cast throws.
        var idWeaponUpgrade = (int) photonView.instantiationData[0];
        var upgradeRecord = DBManager.weaponUpgradeTable.GetRecordById<WeaponUpgradeRecord>(idWeaponUpgrade);

        LoadAbilitySettings(upgradeRecord.activeAbilitySettings);
    }

    private void LoadAbilitySettings(ActiveAbilitySettings[] activeAbilitySettings)
    {
        // Clearing first makes a repeated load replace the old abilities instead of adding
        // duplicates beside them.
        ClearActiveAbilities();

        // The list is created even when the settings are null or empty, so after any load
        // ActiveAbilities is never null.
        if (_activeAbilities == null) _activeAbilities = new List<BaseActiveAbility>();
        if (activeAbilitySettings == null || activeAbilitySettings.Length == 0) return;

        foreach (var setting in activeAbilitySettings) CreateActiveAbility(setting);
    }

    private void CreateActiveAbility(ActiveAbilitySettings activeAbilitySettings)
    {
        // The zeroed local transform puts the child at the controller itself. Ability subclasses
        // use GetComponentInParent from here to reach the tank and weapon controllers above it.
        var go = new GameObject("Ability" + activeAbilitySettings.name);
        go.transform.parent = transform;
        go.transform.localPosition = Vector3.zero;
        go.transform.localEulerAngles = Vector3.zero;
        go.transform.localScale = Vector3.one;

        var ability = AddAbilityComponent(go, activeAbilitySettings.abilityType);
        ability.InitSettings(activeAbilitySettings);

        _activeAbilities.Add(ability);
    }

    private BaseActiveAbility AddAbilityComponent(GameObject obj, BaseActiveAbility.AbilityTypes abilityType)
    {
        BaseActiveAbility ability = null;
        // Each of the four declared AbilityTypes values maps to its own subclass. A value outside
        // the enum leaves ability null.
        switch (abilityType)
        {
            case BaseActiveAbility.AbilityTypes.ThroughShot:
                ability = obj.AddComponent<ThroughShotActiveAbility>();
                break;

            case BaseActiveAbility.AbilityTypes.Forsage:
                ability = obj.AddComponent<ForsageActiveAbility>();
                break;

            case BaseActiveAbility.AbilityTypes.SmokeBullet:
                ability = obj.AddComponent<SmokeBulletActiveAbility>();
                break;

            case BaseActiveAbility.AbilityTypes.Xray:
                ability = obj.AddComponent<XrayActiveAbility>();
                break;
        }

        return ability;
    }

    private void ClearActiveAbilities()
    {
        if (_activeAbilities == null || _activeAbilities.Count == 0) return;

        foreach (var ability in _activeAbilities)
        {
            // Destroy only takes effect at the end of the frame, so unparenting first removes the
            // object from this transform's children at once.
            ability.gameObject.transform.parent = null;
            Destroy(ability.gameObject);
        }

        _activeAbilities.Clear();
    }
}
