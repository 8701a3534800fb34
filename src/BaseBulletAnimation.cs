/*
 * Plays the visual effects of a networked bullet. A trail effect can start in Start and is stopped
 * on destruction using the id PlayEffect returned. The shot effect plays on request at the
 * bullet's own position or at a given one.
 */
using UnityEngine;

public class BaseBulletAnimation : Photon.MonoBehaviour
{
    public EffectTypes shotEffectType;
    public bool useTrail;
    public EffectTypes trailEffectType;
    /// <summary>
    /// OnDestroy only stops the trail when this id is above zero, so the default zero means no
    /// trail was started.
    /// </summary>
    private int _trailFxId;

    // Use this for initialization
    protected void Start()
    {
        if (useTrail)
        {
            _trailFxId = ManagerFX.instance.PlayEffect(trailEffectType, transform.position, Vector3.zero, photonView.viewID, true, false, 0, false, null);
        }
    }

    public void Explose()
    {
        ManagerFX.instance.PlayEffect(shotEffectType, transform.position, Vector3.zero, 0, false, false, 0, false, null);
    }

    public void Explose(Vector3 position)
    {
        ManagerFX.instance.PlayEffect(shotEffectType, position, Vector3.zero, 0, false, false, 0, false, null);
    }

    private void OnDestroy()
    {
        if (_trailFxId > 0) ManagerFX.instance.StopEffect(_trailFxId, 1f);
    }
}
