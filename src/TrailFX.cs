/*
 * Fades child trails after pool activation. OnPoolActivate resets each trail material's tint to
 * opaque white. Update then lowers the alpha by one unit per second, so trails fade out within a
 * second.
 */
using UnityEngine;

public class TrailFX : MonoBehaviour
{
    private TrailRenderer[] _trailRenderers;
    
    void OnPoolActivate()
    {
        if (_trailRenderers == null || _trailRenderers.Length == 0)
            _trailRenderers = GetComponentsInChildren<TrailRenderer>();

        foreach (var trailRenderer in _trailRenderers)
        {
            trailRenderer.material.SetColor("_TintColor", new Color(1,1,1,1));
        }
    }

    void Update()
    {
        // Before the first OnPoolActivate nothing is cached, so nothing fades.
        if (_trailRenderers == null)
            return;

        foreach (var trailRenderer in _trailRenderers)
        {
            var color = trailRenderer.material.GetColor("_TintColor");
            color = new Color(color.r, color.g, color.b, Mathf.MoveTowards(color.a, 0, Time.deltaTime));
            trailRenderer.material.SetColor("_TintColor", color);
        }
    }
}
