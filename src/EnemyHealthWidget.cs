/*
 * A screen-space health bar that follows one enemy. SetTarget binds the target and its
 * BaseDamageHandler, and HealthPointsChange notifications from that handler update the bar. Each
 * frame LateUpdate projects the target's position plus height onto the screen, fades the body in
 * or out and dispatches show or hide notifications. Update bobs the arrow and destroys the widget
 * once the target is gone, and a coroutine fills in the name when the game mode exists.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using SeltaRia.Attributes;
using SeltaRia.Core;

public class EnemyHealthWidget : DIBehaviour
{
    [Inject] private IGameService _gameService;
    
    /// <summary>
    /// Set by SetTarget; until then LateUpdate does nothing and Update never destroys the widget.
    /// </summary>
    bool _inited;

    public CanvasGroup bodyCanvasGroup;
    public ProgressBar progressBar;
    public float height = 4;
    private Transform _targetTransform;
    /// <summary>
    /// Last known target position, used in the frame where the target is null: Destroy is deferred,
    /// so LateUpdate still runs after Update.
    /// </summary>
    private Vector3 _lastPosition;
    private BaseDamageHandler _baseDamageHandler;
    private int _lastCurrentHitPoints;
    private int _lastMaxHitPoints;
    public Text playerName;


    public Image arrow;
    public float arrowDelta = 20;
    public float arrowPeriod = 4;

    public float showSpeed = 1;
    public float hideSpeed = 1;

    protected override void onAppInitialized()
    {
        base.onAppInitialized();
        subscribe(NotificationType.HealthPointsChange, OnHealthChange);
    }

    private void OnHealthChange(NotificationType notificationType, object notificationParams = null)
    {
        // A reference comparison, so only notifications carrying this widget's own handler are
        // handled.
        if (notificationParams != _baseDamageHandler)
        {
            return;
        }

        SetValue(_baseDamageHandler.HitPoints, _baseDamageHandler.startHitPoints);
    }

    public void SetValue(int currentHitPoints, int maxHitPoints)
    {
        // Unchanged values return early, so the fade is not restarted.
        if (_lastCurrentHitPoints == currentHitPoints && _lastMaxHitPoints == maxHitPoints)
        {
            return;
        }
        _lastCurrentHitPoints = currentHitPoints;
        _lastMaxHitPoints = maxHitPoints;
        // Example: 30 of 120 gives 0.25; a non-positive max gives 0.
        var progress = maxHitPoints > 0 ? (float)currentHitPoints / maxHitPoints : 0;
        progressBar.SetValue(progress);
        bodyCanvasGroup.gameObject.SetActive(true);
        // Alpha goes back to 0 on every change, so LateUpdate fades the bar in again, fully in one
        // second when showSpeed is 1.
        bodyCanvasGroup.alpha = 0;
    }

    void Update()
    {
        if (_inited && _targetTransform == null)
        {
            Destroy(this.gameObject);
            return;
        }

        // The arrow swings ±arrowDelta vertically; with arrowPeriod 4 one full swing takes 2π/4 ≈
        // 1.57 seconds.
        arrow.transform.localPosition = new Vector3(0, Mathf.Sin(Time.time * arrowPeriod) * arrowDelta, 0);
    }
    
    private void LateUpdate()
    {
        if (!_inited)
        {
            return;
        }
        var screenPoint = Camera.main.WorldToScreenPoint((_targetTransform != null ? _targetTransform.position : _lastPosition) + Vector3.up * height);
        if (_targetTransform != null)
        {
            _lastPosition = _targetTransform.position;
        }

        // A negative z means the point is behind the camera.
        if (screenPoint.z < 0 || !IsVisible())
        {
            bodyCanvasGroup.alpha = Mathf.MoveTowards(bodyCanvasGroup.alpha, 0, Time.deltaTime * hideSpeed);
            // These notifications are dispatched every frame, not only when visibility changes.
            dispatch(NotificationType.HideEnemyHealthWidget);
        }
        else
        {
            bodyCanvasGroup.alpha = Mathf.MoveTowards(bodyCanvasGroup.alpha, 1, Time.deltaTime * showSpeed);
            dispatch(NotificationType.ShowEnemyHealthWidget);
        }

        transform.position = screenPoint;
    }

    public void SetTarget(GameObject target)
    {
        if (target == null)
        {
            return;
        }

        _inited = true;
        _targetTransform = target.transform;
        
        // The target must have a BaseDamageHandler, or the next line throws.
        _baseDamageHandler = target.GetComponent<BaseDamageHandler>();
        
        SetValue(_baseDamageHandler.HitPoints,_baseDamageHandler.startHitPoints);
    
       StartCoroutine(SetName());
    }

    IEnumerator SetName()
    {
        // Waits for the service and game mode, then one more frame, before reading the enemy name.
        while (_gameService == null ||
               _gameService.GameMode == null){
            yield return null;
        }
        
        yield return null;
        playerName.text = _gameService.GameMode.enemyPlayerName;
    }

    public bool IsVisible()
    {
        return true;
    }
}
