using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the match's effects: each effect is an object named after its type at the given place,
/// a looping one follows the PhotonView it belongs to until it is stopped; the rest fade on their own.
/// </summary>
public class ManagerFX : MonoBehaviour
{
    public static ManagerFX instance;

    [SerializeField] private float _effectLifeTime = 1f;

    private readonly Dictionary<int, GameObject> _effects = new Dictionary<int, GameObject>();
    private int _lastEffectId;

    private void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Returns the id of a looping effect (above 0), which StopEffect ends; other effects return 0.
    /// </summary>
    public int PlayEffect(EffectTypes type, Vector3 position, Vector3 rotation, int viewId = 0, bool loop = false,
        bool worldSpace = false, int count = 0, bool keepParent = false, Transform parent = null)
    {
        var effect = new GameObject(type.ToString());
        effect.transform.position = position;
        effect.transform.eulerAngles = rotation;
        var owner = viewId > 0 ? PhotonView.Find(viewId) : null;
        if (parent == null && owner != null) parent = owner.transform;
        if (parent != null) effect.transform.SetParent(parent, true);

        if (!loop)
        {
            Destroy(effect, _effectLifeTime);
            return 0;
        }
        _effects[++_lastEffectId] = effect;
        return _lastEffectId;
    }

    public void StopEffect(int effectId, float delay)
    {
        if (!_effects.TryGetValue(effectId, out var effect)) return;
        _effects.Remove(effectId);
        if (effect != null) Destroy(effect, delay);
    }
}
