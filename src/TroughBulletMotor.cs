/*
 * Bullet motor that travels through damage zones and pass-through layers, hitting each damage
 * handler at most once. Each check casts a ray ahead of the bullet. A solid hit without a zone
 * shortens lifeTime to the time needed to reach it, while a zone or pass-through hit schedules
 * Explose after that same travel time. Only the owning client runs the checks and applies damage.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SeltaRia.Core;

public class TroughBulletMotor : BaseBulletMotor
{
    /// <summary>
    /// Handlers already hit by this bullet; kept for its whole life, so later zones of the same
    /// target are skipped.
    /// </summary>
    private readonly List<BaseDamageHandler> _findedDamageHandler = new List<BaseDamageHandler>();

    protected override void CheckForTarget()
    {
        if (!photonView.isMine)
            return;
        Ray r = new Ray(transform.position, transform.forward);
        RaycastHit hit;
        // The ray covers the farthest distance one frame can move the bullet; for example, speed
        // 60 and maximumDeltaTime 0.25 give 15 units.
        float maxDist = speed * Time.maximumDeltaTime;
        if (Physics.Raycast(r, out hit, maxDist, CustomLayers.Mask.Bullet))
        {
            var receiver = hit.collider.GetComponent<BaseDamageZone>();

            var isHandlerAdded = false;
            if (receiver != null)
            {
                var handler = receiver.GetComponentInParent<BaseDamageHandler>();
                // A zone with no handler among its parents stores null, so later zones without a
                // handler count as already hit.
                if (_findedDamageHandler.Contains(handler))
                {
                    isHandlerAdded = true;
                }
                else
                {
                    _findedDamageHandler.Add(handler);
                }
            }


            if ((CustomLayers.Mask.TroughBullet & (1 << hit.collider.gameObject.layer)) == 0
                 && receiver == null)
            {
                // Travel time to the obstacle; for example, 6 units at speed 60 gives 0.1 s.
                lifeTime = (hit.distance / speed);
            }
            else
            {
                if (!isHandlerAdded)
                    StartCoroutine(ExploseWithDelay(hit.point, hit.distance / speed, receiver));
            }
        }
    }

    private IEnumerator ExploseWithDelay(Vector3 point, float timer, BaseDamageZone targetDamageZone)
    {
        yield return new WaitForSeconds(timer);
        Explose(point, targetDamageZone);
    }

    protected void Explose(Vector3 point, BaseDamageZone targetDamageZone)
    {
        if (!photonView.isMine)
            return;
        if (targetDamageZone != null)
        {
            var damageParams = new DamageParams()
            {
                damage = _damage,
                damageMod = _damageMod,
                damageBonus = _damageBonus,
                sourcePhotonViewId = _ownerViewId
            };
            // Returns null when the zone has no handler, which skips the notification.
            damageParams = targetDamageZone.Damage(damageParams);

            if (damageParams != null)
            {
                PhotonView source = PhotonView.Find(_ownerViewId);
                if (source != null)
                {
                    dispatch(NotificationType.DamageTarget,
                        source.gameObject,
                        targetDamageZone.transform.root.gameObject,
                        BaseDamageHandler.CalculateDamage(damageParams),
                        point);
                }
            }
        }
        // The explosion animation plays even for pass-through hits that have no zone.
        BaseBulletAnimation.Explose(point);
    }
}
