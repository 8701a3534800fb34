/*
 * Holds a weapon's stats, fires its bullets as networked objects, and tracks ammo, reload timing
 * and spread. ApplySettings copies a weapon-upgrade record and caches the bullet prefab. Fire
 * plays the muzzle effect, spawns a bullet, moves to the next muzzle and spends either a special
 * bullet or a normal round, starting the shot delay or a full reload. Update counts those timers
 * down and eases spread back toward its minimum unless a SetMaxSpreadAngle call since the last
 * Update cleared IsSpreadAngleDown. While specialBullet.count is above zero, the Get helpers
 * return the special prefab, speed, damage mod, lifetime and explose count.
 */
using System;
using UnityEngine;
using SeltaRia.Core;

public class BaseWeaponMotor : DIBehaviour
{
    [Serializable]
    public class SpecialBulletParams
    {
        public string bulletPrefab;
        /// <summary>
        /// These are the special shots left. While above zero, shots ignore the reload gate and
        /// leave Capacity untouched.
        /// </summary>
        [NonSerialized] public int count;
        public int explosionCount = 1;
        public float lifeTime = 10f;
        public float damageMod;
        [NonSerialized] public object[] data;
        public float reloadTime;
        public float speed = 200f;
    }

    public Vector3 PositionLobby;
    public Vector3 RotationLobby;
    private BaseWeaponAnimation _baseWeaponAnimation;
    private int _currentMuzzleIndex;
    /// <summary>
    /// Seconds left in a full reload; when it runs out, Capacity is refilled.
    /// </summary>
    private float _reloading;
    private float _reloadingSpecial;
    private float _reloadingSpecialMax;
    /// <summary>
    /// Seconds left of the gap between shots; while above zero, the weapon counts as reloading.
    /// </summary>
    private float _timeBetweenShots = 0;
    /// <summary>
    /// This is received through SetTargetSpreadRandomRotation and sent to each bullet as its spread
    /// rotation.
    /// </summary>
    private Quaternion _targetPointRotation;
    public float accuracyZoomSpreadFactor = 0.5f;
    public string bulletPrefab;
    public int damage = 10;
    public int damageBonus;
    public float damageMod;
    public bool IsSpreadAngleDown;
    protected RTC_MainCamera mainCamera;
    public Transform muzzle;
    public Transform[] muzzles;
    public int maxCapacity = 10;
    public float reloadTime = 1;

    public SpecialBulletParams specialBullet = new SpecialBulletParams();
    public float speed = 100;
    public float spreadAngleMax = 10;
    public float spreadAngleMin = 5;
    public float spreadAngleShootFactor = 0.5f;
    public float spreadDownDuration = 1;
    public float spreadUpDuration = 1;
    public float timeBetweenShots = 0.5f;
    public int Capacity { get; private set; }

    public void SetLobbyPosition()
    {
        try
        {
            PositionLobby = transform.localPosition;
            RotationLobby = transform.localEulerAngles;
        }
        catch
        {
            // ignored
        }
    }

    public void GetLobbyPosition()
    {
        try
        {
            transform.localPosition = PositionLobby;
            transform.localEulerAngles = RotationLobby;
        }
        catch
        {
        }
    }

    public BaseWeaponAnimation BaseWeaponAnimation
    {
        get
        {
            return _baseWeaponAnimation ?? (_baseWeaponAnimation = GetComponent<BaseWeaponAnimation>());
        }
    }

    public bool Reloading
    {
        get { return _reloading > 0 || _timeBetweenShots > 0; }
    }

    public float ReloadingProgress
    {
        // This gives the fraction of the active wait still left, falling from 1 to 0: a 2 s reload
        // with 0.5 s left gives 0.25.
        get { return _reloading > 0 ? _reloading/reloadTime : _timeBetweenShots/timeBetweenShots; }
    }

    protected RTC_MainCamera MainCamera
    {
        get
        {
            return mainCamera ?? (mainCamera = FindObjectOfType<RTC_MainCamera>());
        }
    }

    public float CurrentSpreadAngle { get; private set; }

    public void ApplySettings(WeaponUpgradeRecord weaponUpgradeSetting)
    {
        bulletPrefab = weaponUpgradeSetting.bulletPrefab;
        damage = weaponUpgradeSetting.damage;
        // The bonus and the modifier are reset rather than read from the record.
        damageBonus = 0;
        damageMod = 1;
        maxCapacity = weaponUpgradeSetting.maxCapacity;
        reloadTime = weaponUpgradeSetting.reloadTime;
        speed = weaponUpgradeSetting.bulletSpeed;
        timeBetweenShots = weaponUpgradeSetting.timeBetweenShots;
        spreadAngleMin = weaponUpgradeSetting.spreadAngleMin;
        spreadAngleMax = weaponUpgradeSetting.spreadAngleMax;
        spreadAngleShootFactor = weaponUpgradeSetting.spreadAngleShootFactor;
        spreadDownDuration = weaponUpgradeSetting.spreadDownDuration;
        spreadUpDuration = weaponUpgradeSetting.spreadUpDuration;
        accuracyZoomSpreadFactor = weaponUpgradeSetting.accuracyZoomSpreadFactor;
        CacheBullet(GetFullBulletName(GetBulletName()));
    }

    private void Start()
    {
        // Capacity starts full here, after ApplySettings has set maxCapacity.
        Capacity = maxCapacity;
    }

    protected override void onAppInitialized()
    {
        base.onAppInitialized();
        subscribe(NotificationType.SetTargetSpreadRandomRotation, OnSetTargerRandomPoint);
    }

    private void OnSetTargerRandomPoint(NotificationType notificationtype, object notificationparams)
    {
        _targetPointRotation = (Quaternion) notificationparams;
    }

    public Transform GetMuzzle()
    {
        // Without a muzzles array, the single muzzle is used.
        if (muzzles == null || muzzles.Length == 0)
            return muzzle;
        else
            return muzzles[_currentMuzzleIndex];
    }

    public void NextMuzzle()
    {
        _currentMuzzleIndex++;
        // The index wraps around, so two muzzles alternate 0, 1, 0.
        if (_currentMuzzleIndex >= muzzles.Length) _currentMuzzleIndex = 0;
    }

    public static void CacheBullet(string fullBulletName)
    {
        // Names already in the cache are skipped, and a prefab that Resources cannot load is not
        // added.
        if (!PhotonNetwork.PrefabCache.ContainsKey(fullBulletName))
        {
            var prefab =
                (GameObject) Resources.Load(fullBulletName, typeof (GameObject));
            if (prefab != null)
                PhotonNetwork.PrefabCache.Add(fullBulletName, prefab);
        }
    }

    private void OnDestroy()
    {
        mainCamera = null;
    }

    public void Fire()
    {
        if (specialBullet.count <= 0 && Reloading)
        { 
            return;
        }
        BaseWeaponAnimation.Fire();
        CreateBullet();
        NextMuzzle();
        // For a normal shot with maxCapacity 3, shots 1 and 2 start the shot delay, and shot 3
        // drops Capacity to 0 and starts the full reload.
        if (specialBullet.count <= 0)
        {
            Capacity--;
            if (Capacity > 0)
            {
                _timeBetweenShots = timeBetweenShots;
            }
            else
            {
                _reloading = reloadTime;
            }
        }
        else
        {
            specialBullet.count--;
        }
    }

    public void SetMaxSpreadAngle()
    {
        // Spread widens by the whole min-to-max range per spreadUpDuration seconds: with 5, 10 and
        // 1, it gains 5 per second, capped at the maximum.
        CurrentSpreadAngle += (spreadAngleMax - spreadAngleMin)/spreadUpDuration*Time.deltaTime;
        if (CurrentSpreadAngle > spreadAngleMax) CurrentSpreadAngle = spreadAngleMax;
        IsSpreadAngleDown = false;
    }

    public void SetMaxSpreadAngleInstant()
    {
        // Spread jumps to a point between min and max set by spreadAngleShootFactor, and is never
        // lowered: 5, 10 and 0.5 give 7.5.
        float newSpreadAngle = spreadAngleMin + (spreadAngleMax - spreadAngleMin)*spreadAngleShootFactor;
        if (CurrentSpreadAngle < newSpreadAngle)
            CurrentSpreadAngle = newSpreadAngle;
        IsSpreadAngleDown = false;
    }

    private void Update()
    {
        // Both timers count down together, and the refill happens only when a full reload ends.
        if (Reloading)
        {
            if (_timeBetweenShots > 0)
            {
                _timeBetweenShots -= Time.deltaTime;
            }
            if (_reloading > 0)
            {
                _reloading -= Time.deltaTime;
                if (_reloading <= 0)
                {
                    Capacity = maxCapacity;
                }
            }
            if (_reloadingSpecial > 0)
            {
                _reloadingSpecial -= Time.deltaTime;
            }
        }
        // Spread decays at the range per spreadDownDuration: with 5, 10 and 1, it loses 5 per
        // second, down to the minimum.
        if (IsSpreadAngleDown)
        {
            CurrentSpreadAngle -= Time.deltaTime*(spreadAngleMax - spreadAngleMin)/spreadDownDuration;
            if (CurrentSpreadAngle < spreadAngleMin) CurrentSpreadAngle = spreadAngleMin;
        }
        // This is set every frame, so decay resumes on the next frame unless a SetMaxSpreadAngle
        // call clears it first.
        IsSpreadAngleDown = true;
    }

    protected void CreateBullet()
    {
        // Firing is skipped when the parent PhotonView belongs to another client, so each shot
        // spawns a single networked bullet.
        var photonView = GetComponentInParent<PhotonView>();
        if (photonView != null && !photonView.isMine) return;
        // The data order must match BaseBulletMotor.OnPhotonInstantiate.
        PhotonNetwork.Instantiate(GetFullBulletName(GetBulletName()), GetMuzzle().position, GetMuzzle().rotation, 0, new object[]
        {
            GetDamage(),
            damageBonus,
            GetDamageMod(),
            GetSpeed(),
            GetComponentInParent<PhotonView>().viewID,
            _targetPointRotation,
            GetLifeTime(),
            GetExploseCount()
        });
    }

    protected int GetExploseCount()
    {
        if (specialBullet.count > 0)
        {
            return specialBullet.explosionCount;
        }
        return 1;
    }

    protected float GetLifeTime()
    {
        if (specialBullet.count > 0)
        {
            return specialBullet.lifeTime;
        }
        // -1 tells the bullet to keep its prefab's lifeTime.
        return -1;
    }

    protected float GetSpeed()
    {
        if (specialBullet.count > 0)
        {
            return specialBullet.speed;
        }
        return speed;
    }

    protected float GetDamageMod()
    {
        if (specialBullet.count > 0)
        {
            return specialBullet.damageMod;
        }
        // Normal bullets use a multiplier of 1.
        return 1;
    }

    protected int GetDamage()
    {
        return damage;
    }

    protected string GetBulletName()
    {
        if (specialBullet.count > 0)
        {
            return specialBullet.bulletPrefab;
        }
        return bulletPrefab;
    }

    public static string GetFullBulletName(string bulletName)
    {
        // This is the same path used for caching and spawning: a name X maps to Bullets/X/X.
        return "Bullets/" + bulletName + "/" + bulletName;
    }
}
