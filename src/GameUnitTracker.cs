using UnityEngine;

/// <summary>
/// Marks an object of the match as a game unit; its PhotonView identifies the unit. A unit is spawned with
/// its weapon upgrade id as the first instantiation datum (as AbilityController reads it): its weapon slots
/// and its gun take that upgrade. The local player's own unit becomes the one the camera follows and the
/// game manager's player; any other unit points its health widgets at itself.
/// </summary>
[RequireComponent(typeof(PhotonView))]
public class GameUnitTracker : Photon.MonoBehaviour
{
    private void OnPhotonInstantiate(PhotonMessageInfo info)
    {
        var data = photonView.instantiationData;
        if (data == null || data.Length == 0 || !(data[0] is int)) return;
        var idWeaponUpgrade = (int)data[0];

        var weaponController = GetComponent<BaseWeaponController>();
        if (weaponController != null)
            foreach (var weaponSlot in weaponController.weaponSlots)
                weaponSlot.idWeaponUpgrade = idWeaponUpgrade;

        var gunManager = GetComponentInChildren<bl_GunManager>();
        if (gunManager != null && gunManager.CurrentGun != null)
            gunManager.CurrentGun.WeaponUpgradeRecord =
                DBManager.weaponUpgradeTable.GetRecordById<WeaponUpgradeRecord>(idWeaponUpgrade);
    }

    private void Start()
    {
        if (photonView.isMine && GetComponent<bl_AIShooterAgent>() == null)
        {
            var mainCamera = FindObjectOfType<RTC_MainCamera>();
            if (mainCamera != null) mainCamera.currentTank = transform;
            var gameManager = FindObjectOfType<bl_GameManager>();
            if (gameManager != null) gameManager.OurPlayer = gameObject;
            return;
        }

        foreach (var widget in GetComponentsInChildren<EnemyHealthWidget>(true))
            widget.SetTarget(gameObject);
    }
}
