/*
 * Base class for timed abilities. InitSettings supplies the duration and reload time, and
 * ActivateAbility stamps the activation time and calls the activate hook. A coroutine then polls
 * the timers, calling the deactivate hook once the duration ends and the ready hook once the
 * reload ends. Both timers run from the same activation time, so reload counts from activation,
 * not from deactivation.
 */
using System.Collections;
using UnityEngine;
using SeltaRia.Attributes;
using SeltaRia.Core;

public class BaseActiveAbility : DIBehaviour
{
    public enum AbilityTypes
    {
        ThroughShot,
        Forsage,
        Xray,
        SmokeBullet
    };

    [Inject] protected IGameService _gameService;

    /// <summary>
    /// Zero means the ability has never been activated; every timer getter then reports idle, with
    /// progress 1 and 0 remaining.
    /// </summary>
    private float _activateTime;
    public AbilityTypes abilityType;

    public float durationTime = 10.0f;
    private bool _inited;
    public float reloadTime = 10.0f;

    public virtual void InitSettings(ActiveAbilitySettings activeAbilitySettings)
    {
        abilityType = activeAbilitySettings.abilityType;
        reloadTime = activeAbilitySettings.reloadTime;
        durationTime = activeAbilitySettings.durationTime;
        _inited = true;
    }

    public bool ActivateAbility()
    {
        // Refused before InitSettings, while reloading or while still active.
        if (!_inited || GetReloadingProgress() < 1f || GetRemainedTime() > 0f)
            return false;

        if (!CanActivateAbility())
            return false;

        _activateTime = Time.time;
        OnAbilityActivate();

        StartCoroutine(WaitForAbility());

        return true;
    }

    protected virtual bool CanActivateAbility()
    {
        // Without an injected game service, activation is allowed in any game phase.
        if (_gameService != null && _gameService.GameController.phase != GamePhase.Playing)
            return false;

        return true;
    }

    private IEnumerator WaitForAbility()
    {
        // StartCoroutine runs this body up to its first yield immediately. With a durationTime of
        // 0, OnAbilityDeactivate therefore fires inside ActivateAbility itself.
        while (GetRemainedTime() > 0f)
            yield return null;

        OnAbilityDeactivate();

        while (GetReloadingProgress() < 1f)
            yield return null;

        OnAbilityReady();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        // Destroying the ability mid-effect still runs the deactivate hook, because the coroutine
        // stops with the object and would never reach it.
        if (GetRemainedTime() > 0f)
        {
            OnAbilityDeactivate();
        }
    }

    public float GetReloadingProgress()
    {
        // Example: activated at t=20 with reloadTime 10, progress is 0.5 at t=25 and 1 from t=30
        // on. A reloadTime of 0 fails the time test, so the result is 1 and no division happens.
        return _activateTime > 0f && Time.time < _activateTime + reloadTime
            ? (Time.time - _activateTime) / reloadTime
            : 1f;
    }

    public float GetReloadingRemainedTime()
    {
        return _activateTime > 0f && Time.time < _activateTime + reloadTime ? _activateTime + reloadTime - Time.time : 0f;
    }

    public float GetRemainedTime()
    {
        return _activateTime > 0f && Time.time < _activateTime + durationTime ? _activateTime + durationTime - Time.time : 0f;
    }

    protected virtual void OnAbilityActivate()
    {
    }

    protected virtual void OnAbilityDeactivate()
    {
    }

    protected virtual void OnAbilityReady()
    {
    }
}
