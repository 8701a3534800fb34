/*
 * Holds a networked object's hit points and routes all damage through the Photon master client.
 * Damage computes the final amount locally, then sends serialized DamageParams to the master, or
 * calls the handler directly offline; the master validates the params, subtracts the damage and
 * broadcasts the new value through ApplyHelathRPC. The HitPoints setter fires Die, the health
 * notifications and that broadcast. Initialization waits until the game service has a GameMode,
 * then seeds hit points from the owner and adds damage zones to colliders if none exist.
 */
using System.Collections;
using UnityEngine;
using SeltaRia.Attributes;
using SeltaRia.Core;

[RequireComponent(typeof(PhotonView))]
public class BaseDamageHandler : DIPhotonBehaviour
{
    public EffectTypes[] effectsOnDie;

    /// <summary>
    /// Starts at 0 until RequestHitPoints seeds it, so the first seed never triggers Die.
    /// </summary>
    protected int hitPoints;
    public int startHitPoints;
    public float destroyDelay;

    public GameObject[] instantiateOnDestroy;
    public GameObject[] projectToGroundOnDestroy;
    [Inject] protected IPlayerDataService _playerDataService;
    [Inject] protected IDBDataService _dbDataService;
    [Inject] protected IGameService _gameService;

    /// <summary>
    /// View id of the last damage source; it is set before HitPoints changes so that the
    /// notifications and the sync RPC carry it.
    /// </summary>
    protected int originalSourcePhotonViewId;

    public int HitPoints
    {
        get => hitPoints;
        set
        {
            // Equal values return early, so no notification or RPC is sent.
            if (hitPoints == value)
                return;

            // Die is sent only when crossing from alive to dead, and before the field changes, so
            // Die receivers still see the old value.
            if (hitPoints > 0 && value <= 0)
                SendMessage("Die", SendMessageOptions.DontRequireReceiver);

            // For example, 30 set to 0 gives a delta of -30: Die fires first, then OnHealthChange
            // reports 30 damage.
            var deltaHitPoints = value - hitPoints;
            hitPoints = value;
            
            OnHealthChange(deltaHitPoints);

            // Only the online master broadcasts. Receivers apply the value through this same
            // setter but don't re-send it, because they are not the master.
            if (!PhotonNetwork.offlineMode && PhotonNetwork.isMasterClient)
            {
                photonView.RPC("ApplyHelathRPC", PhotonTargets.Others, hitPoints, originalSourcePhotonViewId);
            }
        }
    }

    protected virtual void OnHealthChange(int deltaHitPoints)
    {
        dispatch(NotificationType.HealthPointsChange, this);
        
        // Only decreases report DamageTarget; the source is null if the attacker's view no longer
        // exists.
        if (deltaHitPoints < 0)
        {
            PhotonView source = PhotonView.Find(originalSourcePhotonViewId);
            dispatch(NotificationType.DamageTarget, source != null ? source.gameObject : null,
                gameObject, -deltaHitPoints);
        }
    }

    protected override void onAppInitialized()
    {
        StartCoroutine(TryInit());
    }

    protected IEnumerator TryInit()
    {
        yield return null;
        // Waits at least one frame, then waits until the game service has a GameMode, so Init can
        // rely on it.
        while (_gameService.GameMode == null)
            yield return null;
        Init();
    }

    protected virtual void Init()
    {
        RequestHitPoints();
        CheckDamageZone();
        dispatch(NotificationType.DamageHandlerCreated, this);
    }

    private void CheckDamageZone()
    {
        var zones = GetComponentsInChildren<BaseDamageZone>();
        // If there is no zone at all, every collider here or in the children gets a default zone
        // with armorMod 1, so bullets can still hit.
        if (zones.Length == 0)
        {
            var cols = GetComponentsInChildren<Collider>();
            foreach (var col in cols)
                col.gameObject.AddComponent<BaseDamageZone>();
        }
    }

    protected virtual void InstantiateOnDestroy()
    {
        foreach (var go in instantiateOnDestroy)
            Instantiate(go, transform.position, transform.rotation);

        if (projectToGroundOnDestroy != null && projectToGroundOnDestroy.Length > 0)
        {
            // Casts from one unit above the object downward; if nothing is hit, it casts upward
            // from the same point.
            Ray r = new Ray(transform.position + Vector3.up, Vector3.down);

            if (!RaycastOnGround(r))
            {
                r.direction = Vector3.up;
                RaycastOnGround(r);
            }
        }
    }

    private bool RaycastOnGround(Ray r)
    {
        var hits = Physics.RaycastAll(r, 100.0f, CustomLayers.Mask.Bullet);
        RaycastHit hit = new RaycastHit();
        var isHited = false;
        var dist = 10000.0f;
        // Keeps the nearest hit within 100 units on the bullet mask whose transform isn't the
        // object's own.
        foreach (var h in hits)
            if (h.transform != transform && h.distance < dist)
            {
                isHited = true;
                dist = h.distance;
                hit = h;
            }

        if (isHited)
        {
            foreach (var go in projectToGroundOnDestroy)
            {
                // Placed 0.1 units off the surface, facing along the normal, and parented to the
                // hit object so it follows it.
                var g = Instantiate(go, hit.point + hit.normal * 0.1f, Quaternion.LookRotation(hit.normal));
                g.transform.parent = hit.transform;
            }
        }

        return isHited;
    }

    protected void RequestHitPoints()
    {
        // A remote copy asks the others, and only the owner answers; owners and offline play take
        // startHitPoints directly.
        if (!PhotonNetwork.offlineMode && !photonView.isMine)
        {
            photonView.RPC("RequestHitPointsRPC", PhotonTargets.Others);
        }
        else
        {
            HitPoints = startHitPoints;
        }
    }

    [PunRPC]
    protected void RequestHitPointsRPC(PhotonMessageInfo photonMessageInfo)
    {
        if (!photonView.isMine)
            return;
        
        photonView.RPC("ApplyHelathRPC", photonMessageInfo.sender, hitPoints, originalSourcePhotonViewId);
    }

    public virtual void Die()
    {
        foreach (var effect in effectsOnDie)
        {
            ManagerFX.instance.PlayEffect(effect, transform.position, transform.eulerAngles);
        }

        StartCoroutine(WaitForDestroy());
    }


    private IEnumerator WaitForDestroy()
    {
        yield return new WaitForSeconds(destroyDelay);
        InstantiateOnDestroy();
        // Every client spawns the destroy objects, but only the owner or offline play destroys the
        // networked object.
        if (PhotonNetwork.offlineMode || photonView.isMine)
        {
            PhotonNetwork.Destroy(gameObject);
        }
    }

    public void Damage(DamageParams damageParams)
    {
        // Damage is ignored outside the Playing phase; with no game service the check is skipped.
        if (_gameService != null)
        {
            if (_gameService.GameController.phase != GamePhase.Playing)
                return;
        }

        var finalDamage = CalculateDamage(damageParams);
        // Computed locally only to drop non-positive damage before sending; the master computes it
        // again.
        if (finalDamage <= 0)
            return;

        if (PhotonNetwork.offlineMode)
        {
            DamageToMasterClientRPC(damageParams.Serialize());
        }
        else
        {
            photonView.RPC("DamageToMasterClientRPC", 
                PhotonTargets.MasterClient, damageParams.Serialize());
        }
    }

    [PunRPC]
    protected void DamageToMasterClientRPC(object[] objects)
    {
        var damageParams = new DamageParams(objects);

        if (!CheckDamageParams(damageParams))
            return;

        var finalDamage = CalculateDamage(damageParams);
        if (finalDamage <= 0)
            return;

        //Apply the damage:
        originalSourcePhotonViewId = damageParams.sourcePhotonViewId;
        // The source is set first so the setter's notification and broadcast name the attacker.
        HitPoints -= finalDamage;
    }

    public static int CalculateDamage(DamageParams damageParams)
    {
        // Mathf.RoundToInt rounds halves to even. For example, damage 20, damageMod 1.5, bonus 5
        // and armorMod 0.5 give (30 + 5) * 0.5 = 17.5, which rounds to 18, while 16.5 rounds to
        // 16.
        return Mathf.RoundToInt((damageParams.damage * damageParams.damageMod
                                 + damageParams.damageBonus) * damageParams.armorMod);
    }


    [PunRPC]
    protected void ApplyHelathRPC(int newHitPoints, int source)
    {
        originalSourcePhotonViewId = source;
        // Runs the setter, so remote copies also fire Die and the health notifications.
        HitPoints = newHitPoints;
    }

    /// <summary>
    /// Basic checking the sended damage params, so we can block some attempts 
    /// if the pirate client send not valide damage param.
    /// </summary>
    protected bool CheckDamageParams(DamageParams damageParams)
    {
        //check if damage came after the death
        if (hitPoints <= 0.0f)
            return false;

        //basic check if damage is valide
        if (damageParams.damage <= 0.0f)
            return false;

        // Reached only while the target is alive and the raw damage is positive; the modifiers are
        // not checked here.
        return true;
    }
}
