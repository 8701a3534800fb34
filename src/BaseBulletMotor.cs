/*
 * Moves a networked bullet straight ahead every frame. On the owning client it raycasts one frame
 * ahead, waits the time the bullet needs to reach the hit, then applies damage and plays the hit
 * effect. OnPhotonInstantiate unpacks the data array built by BaseWeaponMotor.CreateBullet, and
 * Start applies the spread rotation carried in it. Update drives movement, the lifetime cut-off
 * and the countdown. Explose then either destroys the object or stops the bullet and repeats after
 * a second while the explose count lasts.
 */
using System.Collections;
using UnityEngine;
using SeltaRia.Core;

public class BaseBulletMotor : DIPhotonBehaviour
{
    private bool _activated;
    private BaseBulletAnimation _baseBulletAnimation;
    protected int _damage;
    protected int _damageBonus;
    protected float _damageMod;
    /// <summary>
    /// Seconds left until the bullet reaches the point CheckForTarget found; while it is above
    /// zero, Update counts down instead of raycasting.
    /// </summary>
    private float _exploseTimer;
    private bool _explosed;
    private Vector3 _hitPosition;
    protected int _ownerViewId;
    private Quaternion _spreadRotation;
    private float _startLifeTime;
    private BaseDamageZone _targetDamageZone;
    public int exploseCount = 1;
    public float lifeTime = 10;
    protected float speed;
    public bool useExploseCount;

    public BaseBulletAnimation BaseBulletAnimation
    {
        get
        {
            return _baseBulletAnimation ?? (_baseBulletAnimation = GetComponent<BaseBulletAnimation>());
        }
    }

    private void OnPhotonInstantiate(PhotonMessageInfo info)
    {
        // The entry order must match CreateBullet: damage, bonus, mod, speed, owner view id,
        // spread rotation, lifetime, explose count.
        _damage = (int) (photonView.instantiationData[0]);
        _damageBonus = (int) (photonView.instantiationData[1]);
        _damageMod = (float) (photonView.instantiationData[2]);
        speed = (float) (photonView.instantiationData[3]);
        _ownerViewId = (int) (photonView.instantiationData[4]);
        _spreadRotation = (Quaternion) (photonView.instantiationData[5]);
        var time = (float) (photonView.instantiationData[6]);
        // A negative time keeps the prefab's lifeTime, and GetLifeTime sends -1 for normal
        // bullets.
        if (time >= 0) lifeTime = time;
        exploseCount = (int) (photonView.instantiationData[7]);
    }

    private void Start()
    {
        _startLifeTime = Time.time;
        transform.rotation = _spreadRotation;
        CheckForTarget();
    }

    private void Update()
    {
        // When the lifetime runs out, the bullet explodes where it stands; _explosed keeps this
        // from repeating.
        if (!_explosed && Time.time - _startLifeTime > lifeTime)
        {
            _hitPosition = transform.position;
            Explose();
            return;
        }
        transform.position += transform.forward*speed*Time.deltaTime;
        if (_exploseTimer <= 0)
        {
            CheckForTarget();
        }
        else
        {
            _exploseTimer -= Time.deltaTime;
            if (_exploseTimer <= 0)
                Explose();
        }
    }

    protected virtual void CheckForTarget()
    {
        if (!photonView.isMine || _activated) return;
        var ray = new Ray(transform.position, transform.forward);
        RaycastHit hit;
        // The ray covers the farthest one frame can carry the bullet, so a hit is not skipped:
        // speed 100 with a maximumDeltaTime of 0.3 gives 30 units.
        var maximumDistance = speed*Time.maximumDeltaTime;
        if (Physics.Raycast(ray, out hit, maximumDistance, CustomLayers.Mask.Bullet))
        {
            _hitPosition = hit.point;
            // The delay is travel time to the hit, so a hit 10 units away at speed 200 gives 0.05
            // s. A speed of zero gives zero, and then only the lifetime ends the bullet.
            _exploseTimer = speed > 0 ? hit.distance/speed : 0;
            // _activated stops further raycasts, so the bullet keeps this first hit. If the
            // collider has no BaseDamageZone, only the effect plays.
            _targetDamageZone = hit.collider.GetComponent<BaseDamageZone>();
            _activated = true;
        }
    }

    protected virtual void Explose()
    {
        // Only the owning client applies damage and destroys the object.
        if (!photonView.isMine) return;
        _explosed = true;
        if (_targetDamageZone != null)
        {
            var damageParams = new DamageParams
            {
                damage = _damage,
                damageMod = _damageMod,
                damageBonus = _damageBonus,
                sourcePhotonViewId = _ownerViewId
            };
            // Damage can return null, and then no DamageTarget notification is sent.
            damageParams = _targetDamageZone.Damage(damageParams);
            if (damageParams != null)
            {
                var _playerPhotonView = PhotonView.Find(_ownerViewId);
                if (_playerPhotonView != null)
                {
                    // The payload holds the shooter object, the root of the hit object, the
                    // computed damage and the hit point.
                    dispatch(NotificationType.DamageTarget, new object[]
                    {
                        _playerPhotonView.gameObject,
                        _targetDamageZone.transform.root.gameObject,
                        BaseDamageHandler.CalculateDamage(damageParams),
                        _hitPosition
                    });
                }
            }
        }
        
        BaseBulletAnimation.Explose(_hitPosition);
        exploseCount--;
        // With useExploseCount off, the first explosion destroys the bullet. With it on and a
        // count of 3, it explodes at 0, 1 and 2 seconds and is then destroyed.
        if (exploseCount <= 0 || !useExploseCount)
        {
            PhotonNetwork.Destroy(gameObject);
            return;
        }
        // Zero speed holds the bullet in place between repeated explosions.
        speed = 0;
        StartCoroutine(WaitForExplose());
    }

    private IEnumerator WaitForExplose()
    {
        yield return new WaitForSeconds(1.0f);
        Explose();
        yield break;
    }
}
