using UnityEngine;

/// <summary>
/// The soldier standing in the lobby: holds a copy of the weapon in slot 0. Its LeanPitchYawSmooth
/// turns it with the lobby touch controls.
/// </summary>
public class SoldierLobby : MonoBehaviour
{
    [SerializeField] private Transform _weaponPoint;

    private GameObject _weapon;

    public void InitSoldier(WeaponUpgradeRecord weaponUpgradeRecord)
    {
        if (_weapon != null) Destroy(_weapon);

        var prefabName = weaponUpgradeRecord.weaponPrefab;
        var prefab = Resources.Load<GameObject>("Weapons/" + prefabName + "/" + prefabName);
        if (prefab == null) return;
        _weapon = Instantiate(prefab, _weaponPoint);
        _weapon.transform.localPosition = Vector3.zero;
        _weapon.transform.localRotation = Quaternion.identity;
    }
}
