/*
 * Loads and fires a networked player's weapons. Each WeaponSlot spawns a weapon prefab under its
 * anchor from a weapon-upgrade record and passes fire and reload queries to that weapon's
 * BaseWeaponMotor. The owning client sends each slot's index and upgrade id to all clients through
 * LoadWeaponRPC, so every copy builds the same weapons. A shot runs locally, is mirrored to other
 * clients by FireRPC, and then dispatches PlayerFire, which the controller itself handles to widen
 * spread. Loading must finish, setting weaponLoadComplete and canControl, before any shot goes
 * through.
 */
using System;
using UnityEngine;
using SeltaRia;
using SeltaRia.Attributes;
using SeltaRia.Core;

[Serializable]
public class WeaponSlot
{
    public Transform anchor;
    [NonSerialized] public BaseWeaponMotor baseWeaponMotor;
    /// <summary>
    /// This must be set before Init, which looks up the record with this id.
    /// </summary>
    [NonSerialized] public int idWeaponUpgrade;
    private BaseWeaponController _baseWeaponController;
    private string _weaponPrefab;

    public void Init()
    {
        var weaponUpgradeSetting = DBManager.weaponUpgradeTable.GetRecordById<WeaponUpgradeRecord>(idWeaponUpgrade);
        _weaponPrefab = weaponUpgradeSetting.weaponPrefab;
        // The prefab path repeats the name as folder and file, so a name X loads Weapons/X/X.
        var weaponPrefab = Resources.Load("Weapons/" + _weaponPrefab + "/" + _weaponPrefab) as GameObject;
        if (weaponPrefab == null) Debug.LogError("Error load weapon: " + _weaponPrefab);
        var weaponObject = UnityEngine.Object.Instantiate<GameObject>(weaponPrefab);
        weaponObject.transform.parent = anchor;
        weaponObject.transform.localPosition = Vector3.zero;
        weaponObject.transform.localRotation = Quaternion.identity;
        weaponObject.transform.localScale = Vector3.one;
        baseWeaponMotor = weaponObject.GetComponent<BaseWeaponMotor>();
        // The controller is found by walking up from the anchor, and its object's layer is copied
        // onto the new weapon.
        _baseWeaponController = anchor.GetComponentInParent<BaseWeaponController>();
        CustomLayers.SetLayer(weaponObject, _baseWeaponController.gameObject.layer, true);
        // This copies the record's stats to the motor and caches its bullet prefab; it runs before
        // the motor's Start, so Capacity starts from the record's maxCapacity.
        baseWeaponMotor.ApplySettings(weaponUpgradeSetting);
    }

    public void SetSpecialBullet(BaseWeaponMotor.SpecialBulletParams specialBullet)
    {
        if (baseWeaponMotor != null) baseWeaponMotor.specialBullet = specialBullet;
    }

    public void Fire()
    {
        // A reload blocks the shot only when no special bullets remain; the motor repeats the same
        // check.
        if (baseWeaponMotor != null && baseWeaponMotor.specialBullet.count <= 0 && IsReloading())
        {
            return;
        }

        if (baseWeaponMotor != null)
        {
            baseWeaponMotor.Fire();
        }
    }

    public bool IsReloading()
    {
        return baseWeaponMotor != null && baseWeaponMotor.Reloading;
    }

    public float GetReloadingProgress()
    {
        return baseWeaponMotor != null ? baseWeaponMotor.ReloadingProgress : 0.0f;
    }

    public int GetAmmoCount()
    {
        return baseWeaponMotor != null ? baseWeaponMotor.Capacity : 0;
    }
}

public class BaseWeaponController : DIPhotonBehaviour
{
    /// <summary>
    /// This is the number of payload entries per slot: slot index, then upgrade id. Two slots give
    /// [0, id0, 1, id1].
    /// </summary>
    public const int ParamsInSlot = 2;
    public bool canControl;
    [NonSerialized, Inject] public IPlayerDataService playerDataService;
    [NonSerialized, Inject] public IDBDataService dbDataService;
    [Inject]
    protected IGameService _gameService;
    /// <summary>
    /// FireRPC does nothing until LoadWeaponRPC sets this.
    /// </summary>
    protected bool weaponLoadComplete;
    public Transform[] anchorSlots;
    public WeaponSlot[] weaponSlots;
    private int _currentSlotIndex;

    public int CurrentSlotIndex {
        get {
            return this._currentSlotIndex;
        }
        set {
            this._currentSlotIndex = value;
        }
    }

    private void OnPhotonInstantiate(PhotonMessageInfo info)
    {
        foreach (var weaponSlot in weaponSlots)
        {
            
        }
    }

    protected void Start()
    {
        // Only the owner, or an offline game, starts loading; other clients build their weapons
        // when the RPC arrives.
        if (PhotonNetwork.offlineMode || photonView.isMine)
        {
            LoadWeapon();
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }

    protected override void onAppInitialized()
    {
        base.onAppInitialized();
        subscribe(NotificationType.PlayerFire, OnPlayerFire);
    }

    protected void LoadWeapon()
    {
        var _params = new object[weaponSlots.Length * ParamsInSlot];
        for (var i = 0; i < weaponSlots.Length; i++)
        {
            _params[i * ParamsInSlot] = i;
            _params[i * ParamsInSlot + 1] = weaponSlots[i].idWeaponUpgrade;
        }
        if (PhotonNetwork.offlineMode)
        {
            LoadWeaponRPC(_params);
        }
        else
        {
            // PhotonTargets.All includes the sender, so the owner also loads through the RPC.
            photonView.RPC("LoadWeaponRPC", PhotonTargets.All, _params);
        }
    }

    [PunRPC]
    protected void LoadWeaponRPC(object[] objects)
    {
        // The payload must be non-empty with a length that is a multiple of two; otherwise nothing
        // loads and firing stays blocked.
        if (objects == null || objects.Length == 0 || (objects.Length % ParamsInSlot) != 0)
        {
            Debug.LogError("Error LoadWeaponRPC");
            return;
        }
        var slotSpecCount = objects.Length / ParamsInSlot;
        for (var i = 0; i < slotSpecCount; i++)
        {
            if (!(objects[i * ParamsInSlot] is int))
            {
                Debug.LogError("Error LoadWeaponRPC");
                continue;
            }
            int slotIndex = (int)objects[i * ParamsInSlot];
            string weaponPrefab = objects[i * ParamsInSlot + 1] as string;
            // A second entry that is not an int falls back to upgrade id 0.
            int weaponUpgradeId = objects[i * ParamsInSlot + 1] is int ? (int)objects[i * ParamsInSlot + 1] : 0;
            // A bad slot index skips only that entry; the rest still load.
            if (weaponSlots == null || slotIndex < 0 || slotIndex >= weaponSlots.Length)
            {
                Debug.LogError("Error LoadWeaponRPC");
                continue;
            }
            weaponSlots[slotIndex].idWeaponUpgrade = weaponUpgradeId;
            weaponSlots[slotIndex].Init();
        }
        // This is set even when some entries were skipped.
        weaponLoadComplete = true;
        canControl = true;
    }

    public bool IsReloading()
    {
        // CurrentSlotIndex is expected to lie within weaponSlots.
        return weaponSlots[CurrentSlotIndex].IsReloading();
    }

    public float GetReloadingProgress(int slotIndex)
    {
        float reloadingProgress = 0;
        // The result is 0 when the slot is not reloading; otherwise it is the slot's progress,
        // kept at zero or above by Max.
        if (weaponSlots[slotIndex].IsReloading())
        {
            reloadingProgress = Mathf.Max(reloadingProgress, weaponSlots[slotIndex].GetReloadingProgress());
        }
        return reloadingProgress;
    }

    public int GetAmmoCount(int slotIndex)
    {
        return weaponSlots[slotIndex].GetAmmoCount();
    }

    private void OnPlayerFire(NotificationType notificationtype, object notificationparams)
    {
        var _params = (object[])notificationparams;
        // PlayerFire is broadcast, so only a payload whose first entry is this object widens this
        // weapon's spread.
        if (((GameObject)_params[0]) != gameObject) return;
        weaponSlots[CurrentSlotIndex].baseWeaponMotor.SetMaxSpreadAngleInstant();
    }

    public float GetCurrentSpread()
    {
        return weaponSlots[CurrentSlotIndex].baseWeaponMotor.CurrentSpreadAngle;
    }

    private void SetSpecialBullet(BaseWeaponMotor.SpecialBulletParams specialBullet)
    {
        weaponSlots[CurrentSlotIndex].SetSpecialBullet(specialBullet);
    }

    public bool FireSpecialBullet(BaseWeaponMotor.SpecialBulletParams specialBullet)
    {
        // canControl stays false until loading completes, so a special shot is refused and the
        // method reports false.
        if (!canControl) return false;
        SetSpecialBullet(specialBullet);
        // ignoreReloading passes the controller's reload gate; the slot and motor let the shot
        // through while the special count is above zero.
        Fire(true);
        return true;
    }

    public void Fire(bool ignoreReloading = false)
    {
        // Outside the Playing phase, shots are ignored when a game service was injected.
        if (_gameService != null && _gameService.GameController.phase != GamePhase.Playing)
            return;
        if (!canControl || (!ignoreReloading && IsReloading()))
        {
            return;
        }
        // The shot fires locally first, then the other clients fire the same slot; offline there
        // are no others.
        FireRPC(CurrentSlotIndex);
        if (!PhotonNetwork.offlineMode)
        {
            photonView.RPC("FireRPC", PhotonTargets.Others, new object[] {CurrentSlotIndex});
        }
        // The second payload entry is null for this notification.
        dispatch(NotificationType.PlayerFire, new object[] { gameObject, null });
    }

    [PunRPC]
    protected void FireRPC(int slotIndex)
    {
        if (!weaponLoadComplete) return;
        if (weaponSlots == null || slotIndex < 0 || slotIndex >= weaponSlots.Length) return;
        weaponSlots[slotIndex].Fire();
    }
}
