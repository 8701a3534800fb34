using UnityEngine;

/// <summary>
/// Design asset for one weapon at one upgrade level. Level 0 with an item makes the base weapon;
/// every level becomes a weapon upgrade record linked to the base weapon by weaponName. The weapon
/// card item has the level-0 weaponPrefab as its code.
/// </summary>
[CreateAssetMenu(menuName = "Settings/" + "Game/WeaponSetting")]
public class WeaponSetting : ScriptableObject
{
    public int id;
    public ItemSetting item;
    public int upgradeLevel;
    public string weaponName;
    public string weaponPrefab;
    public GunType weaponType;
    public string bulletPrefab;

    public int damage;
    public float headShotMul;
    public float range;
    public int maxCapacity;
    public float reloadTime;
    public float timeBetweenShots;
    public float bulletSpeed;
    public float spreadAngleMin;
    public float spreadAngleMax;
    public float spreadVerticalMul;
    public float spreadAngleShootFactor;
    public float spreadUpDuration;
    public float spreadDownDuration;
    public float accuracyZoomSpreadFactor;
    public int bulletsPerShot;
    public int clipCount;
    public int bulletPerBurst;
    public float delayBeforeFire;
    public float recoilAmount;
    public float recoilSpeed;
    public float delayBeforeFireRegressSpeed;
    public bool resetDelayBeforeFireAfterShot;
    public float zoom;

    /// <summary>
    /// Abilities of this upgrade level; DBManager copies them onto the weapon upgrade record.
    /// </summary>
    public ActiveAbilitySettings[] activeAbilitySettings;
}
