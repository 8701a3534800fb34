/*
 * Runs the in-battle HUD. Awake puts a hidden notification banner and two widget prefabs into
 * their layers; once the app is initialized, the minimap is moved into this screen and handlers
 * are subscribed for outline, damage and message notifications. Each frame, Update fades the red
 * damage backdrop, starts the one-time waiting and battle intro when the camera first has a tank,
 * scales the zoom overlay from the camera field of view, and shows queued messages one at a time.
 * Damage payloads with four entries mean our tank hit something and spawn a floating number and
 * hit flash. Other lengths mean we were hit and spawn a direction arrow.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using SeltaRia.Core;

public class GameScreen : BaseDialogController
{
    /// <summary>
    /// Seconds left for the red damage backdrop. Each hit on our tank resets it to
    /// getDamageIndicatorTime and CheckForDamageIndicator counts it down, so repeated hits keep the
    /// backdrop lit instead of stacking.
    /// </summary>
    private float _getDamageIndicatorTime;
    private Coroutine _getDamageIndicatorTracker;
    /// <summary>
    /// Seconds left in the hit flash. ShowHitIndicator resets it on every hit while the single
    /// running coroutine reads and lowers it.
    /// </summary>
    private float _hitIndicatorTime;
    /// <summary>
    /// Non-null while ShowHitIndicatorWithDelay runs, so a second flash coroutine is never started
    /// alongside it.
    /// </summary>
    private Coroutine _hitIndicatorTracker;

    private MiniMapPanel _miniMapPanel;

    [Header("Layers")]
    [SerializeField]
    private Transform _3dLayer;

    [SerializeField]
    private Transform _decoratorsLayer;

    [SerializeField]
    private Transform _crosshairLayer;

    [SerializeField]
    private Transform _uiLayer;

    [SerializeField]
    private Transform _messagesLayer;

    [Header("Game Screen")]
    public Image crosshairCamera;
    [SerializeField]
    private GameObject enemyHealthWidgetPrefab;
    public GameObject flyDamagePrefab;
    public CanvasGroup getDamageIndicatorCanvasGroup;
    public Image damageBackImage;
    public CanvasGroup hitToEnemyIndicatorCanvasGroup;

    public float getDamageIndicatorTime = 3f;
    public float hitIndicatorTime = 0.7f;
    protected RTC_MainCamera mainCamera;

    protected RTC_MainCamera MainCamera
    {
        get
        {
            // The camera is found once and cached; while none exists, every access searches the
            // scene again.
            return mainCamera ?? (mainCamera = FindObjectOfType<RTC_MainCamera>());
        }
    }
    public MiniMapPanel MiniMapPrefab;
    public CanvasGroup zoomHiderCanvasGroup;

    [SerializeField]
    private Transform _miniMapContainer;
    [SerializeField]
    private CanvasGroup _waitingTextCanvasGroup;
    [SerializeField]
    private Text _waitingText;
    [SerializeField]
    private CanvasGroup _battleTextCanvasGroup;
    [SerializeField]
    private UniversalNotification _universalNotificationPrefab;
    private UniversalNotification _universalNotification;
    [SerializeField]
    private GameObject _playerHealthWidgetPrefab;
    [SerializeField]
    private GameObject _pointCaptureWidgetPrefab;
    /// <summary>
    /// Overwritten from the local player's "WT" property before the waiting countdown starts.
    /// </summary>
    private float _waitingTimer = 10f;
    [SerializeField]
    private float _battleTextShowTime = 2f;
    [SerializeField]
    private float _battleTextHideDuration = 0.5f;
    /// <summary>
    /// Keeps the waiting and battle intro to one run per screen instance.
    /// </summary>
    private bool _battleMessageShown = false;

    protected override void Awake()
    {
        base.Awake();

        // The banner starts hidden; CheckForNotifications shows it and it deactivates itself when
        // its animation ends.
        _universalNotification = Instantiate(_universalNotificationPrefab, _messagesLayer);
        _universalNotification.gameObject.SetActive(false);

        Instantiate(_playerHealthWidgetPrefab, _uiLayer);
        Instantiate(_pointCaptureWidgetPrefab, _uiLayer);
    }

    protected override void onAppInitialized()
    {
        base.onAppInitialized();
        _miniMapPanel = FindObjectOfType<MiniMapPanel>();
        // A MiniMapPanel must exist in the scene here, or this line throws NullReferenceException.
        // Its UI is re-parented, shown at 2.5x scale and faded in over 0.33 s.
        _miniMapPanel.MiniMapUI.transform.SetParent(_miniMapContainer);
        _miniMapPanel.MiniMapUI.transform.localScale = new Vector3(2.5f, 2.5f, 1f);
        _miniMapPanel.MiniMapUICanvasGroup.DOFade(1f, 0.33f);

        subscribe(NotificationType.ObjectOutlined, OnObjectOutlined);
        subscribe(NotificationType.DamageHandlerCreated, OnDamageHandlerCreated);
        subscribe(NotificationType.DamageTarget, OnTargetDamaged);
        subscribe(NotificationType.UniversalNotification, OnUniversalNotification);

    }

    /// <summary>
    /// FIFO queue of banner messages, consumed from index 0.
    /// </summary>
    private List<string> _notifications = new List<string>();

    private void OnUniversalNotification(NotificationType notificationType, object notificationParams = null)
    {
        if (notificationParams == null)
        { 
            return;
        }
        // Any non-null payload that is not a string throws InvalidCastException here.
        string message = (string)notificationParams;

        _notifications.Add(message);
    }

    /// <summary>
    /// First shows a countdown while the first other player's "ITUC" property is 0. The battle text
    /// then fades in, and the hold runs at the same time as the fade because DOFade does not block.
    /// After the hold the text fades out and is deactivated. With the defaults it is fully hidden 2
    /// + 0.5 = 2.5 s after the fade-in starts.
    /// </summary>
    private IEnumerator BattleMessageHideCo()
    {
        if (PhotonNetwork.otherPlayers.Length > 0)
        {
            // The property must be a boxed float; TankChooseScreen stores it that way.
            _waitingTimer = (float)PhotonNetwork.player.CustomProperties["WT"];
            _waitingTextCanvasGroup.gameObject.SetActive(true);
            // Only the first entry of otherPlayers is checked, and the wait also ends if every
            // other player leaves.
            while (PhotonNetwork.otherPlayers.Length > 0 && (int)PhotonNetwork.otherPlayers[0].CustomProperties["ITUC"] == 0)
            {
                _waitingTimer -= Time.deltaTime;
                // The shown value is rounded and clamped at zero. For example, 3.6 shows "4", and
                // once the timer goes negative it stays "0" until the loop ends.
                _waitingText.text = string.Format("{0:0}", Mathf.RoundToInt(Mathf.Max(0f, _waitingTimer)));
                yield return null;
            }
            _waitingTextCanvasGroup.gameObject.SetActive(false);
        }
        
        _battleTextCanvasGroup.gameObject.SetActive(true);

        _battleTextCanvasGroup.alpha = 0f;
        _battleTextCanvasGroup.DOFade(1f, _battleTextHideDuration);

        yield return new WaitForSeconds(_battleTextShowTime);

        _battleTextCanvasGroup.DOFade(0f, _battleTextHideDuration).OnComplete(() =>
        {
            _battleTextCanvasGroup.gameObject.SetActive(false);
        });
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        mainCamera = null;

        _miniMapPanel = null;
    }

    private bool _lastNoTank = true;
    private void Update()
    {
        // This runs before the tank check so the backdrop keeps fading on frames without a tank.
        CheckForDamageIndicator();
        if (MainCamera == null || MainCamera.cam == null || MainCamera.currentTank == null)
        {
            _lastNoTank = true;
            return;
        }

        // The intro starts on the first frame a tank exists, and _battleMessageShown stops it from
        // starting again.
        if (_lastNoTank && !_battleMessageShown)
        {
            _battleMessageShown = true;
            StartCoroutine(BattleMessageHideCo());
        }

        // alpha = 1 - (fov - zoomFov) / (orbitFov - zoomFov). With zoom 20 and orbit 60, a fov of
        // 60 gives 0, 40 gives 0.5 and 20 gives 1, so the overlay is fully shown when fully
        // zoomed.
        zoomHiderCanvasGroup.alpha = 1f - ((MainCamera.cam.fieldOfView - MainCamera.orbitZoomCameraFOV) / (mainCamera.orbitCameraFOV - MainCamera.orbitZoomCameraFOV));
        
        CheckForNotifications();
    }

    /// <summary>
    /// Backdrop alpha moves toward 1 while time remains and toward 0 otherwise, at 2 units per
    /// second, so a full fade takes 0.5 s. Losing our tank zeroes the timer so the backdrop fades
    /// out.
    /// </summary>
    private void CheckForDamageIndicator()
    {
        if (_getDamageIndicatorTime > 0f)
        {
            _getDamageIndicatorTime -= Time.deltaTime;
            if (MainCamera.currentTank == null)
            {
                _getDamageIndicatorTime = 0f;
            }
        }

        damageBackImage.color = new Color(
            damageBackImage.color.r,
            damageBackImage.color.g,
            damageBackImage.color.b,
            Mathf.MoveTowards(damageBackImage.color.a, _getDamageIndicatorTime > 0f ? 1f : 0f, Time.deltaTime * 2f));
    }

    /// <summary>
    /// Only one message shows at a time: nothing new is taken while the banner is still active.
    /// </summary>
    private void CheckForNotifications()
    {
        if (_notifications.Count == 0 || _universalNotification.gameObject.activeSelf)
        { 
            return;
        }
        _universalNotification.text.text = _notifications[0];
        _universalNotification.gameObject.SetActive(true);
        _notifications.RemoveAt(0);
    }

    private void OnTargetDamaged(NotificationType notificationType, object notificationParams = null)
    {
        if (notificationParams == null)
        {
            return;
        }
        // Payload layout: [0] source GameObject, [1] target GameObject, [2] boxed int damage, and
        // an optional [3] Vector3 impact point. A non-int at [2] throws.
        object[] parameters = (object[])notificationParams;
        GameObject originalSourceDamage = parameters[0] as GameObject;
        GameObject targetDamage = parameters[1] as GameObject;
        int damage = (int)parameters[2];

        // Exactly four entries take the outgoing-hit path; any other length takes the incoming
        // path.
        if (parameters.Length == 4)
        {
            Vector3 impactPoint = (Vector3)parameters[3];
            CheckHitToEnemyTank(originalSourceDamage, targetDamage, damage, impactPoint);
        } else
        {
            CheckHitToOurTank(originalSourceDamage, targetDamage, damage);
        }
    }

    private void CheckHitToOurTank(GameObject originalSourceDamage, GameObject targetDamage, int damage)
    {
        // Zero or negative damage and a missing source show nothing.
        if (originalSourceDamage == null || damage <= 0)
        {
            return;
        }
        // Only hits on the transform the camera currently follows count as hits on our tank.
        if (targetDamage == null || targetDamage.transform != MainCamera.currentTank)
        {
            return;
        }
        _getDamageIndicatorTime = getDamageIndicatorTime;
        // Each hit gets its own arrow under the crosshair, so several can show at once, and each
        // is destroyed by its own coroutine.
        GameObject indicatorGO = Instantiate(getDamageIndicatorCanvasGroup.gameObject, crosshairCamera.transform);
        StartCoroutine(ShowDamageToOurTank(indicatorGO.GetComponent<CanvasGroup>(), originalSourceDamage.transform, getDamageIndicatorTime));
    }

    /// <summary>
    /// The angle to the source is computed once. Each frame, the rotation subtracts it from the
    /// camera yaw, so the arrow keeps pointing where the shot came from as the view turns. Alpha
    /// stays 1 until the remaining time drops below border, then falls linearly. With 3 s, border =
    /// min(1, 1.5) = 1, giving 2 s at full and then a 1 s fade. The loop ends early if the source
    /// is destroyed.
    /// </summary>
    private IEnumerator ShowDamageToOurTank(CanvasGroup indicator, Transform originalSource, float timer)
    {
        float border = Mathf.Min(1f, getDamageIndicatorTime * 0.5f);
        // If the source is already gone, the world origin is used as the target.
        float angleToTarget = MathExt.CalculateHorizontalAngle(MainCamera.transform.position, originalSource != null ? originalSource.position : Vector3.zero);
        while (timer > 0f && originalSource != null)
        {
            timer -= Time.deltaTime;
            indicator.transform.localEulerAngles = new Vector3(0f, 0f, MainCamera.transform.eulerAngles.y - angleToTarget);
            indicator.alpha = timer > border ? 1f : timer / border;
            yield return null;
        }
        indicator.alpha = 0f;
        Destroy(indicator.gameObject);
    }

    private bool CheckHitToEnemyTank(GameObject originalSourceDamage, GameObject targetDamage, int damage, Vector3 position)
    {
        // Only damage dealt by our current tank produces a floating number and hit flash.
        if (originalSourceDamage == null || originalSourceDamage.transform != MainCamera.currentTank)
        {
            return false;
        }
        if (targetDamage == null)
        {
            return false;
        }

        CreateFlyDamage(position, damage);
        ShowHitIndicator();

        return true;
    }

    public void ShowHitIndicator()
    {
        // A new hit restarts the countdown of the already running flash.
        _hitIndicatorTime = hitIndicatorTime;
        if (_hitIndicatorTracker == null)
        {
            _hitIndicatorTracker = StartCoroutine(ShowHitIndicatorWithDelay());
        }
    }

    public IEnumerator ShowHitIndicatorWithDelay()
    {
        while (_hitIndicatorTime > 0f)
        {
            _hitIndicatorTime -= Time.deltaTime;
            // alpha = sqrt(sin(progress × π)). The flash rises and falls, peaking at half time: at
            // 0.35 s of 0.7 s, sin = 1 and alpha = 1. At a quarter of the way, sin ≈ 0.707 and
            // alpha ≈ 0.84, so the square root keeps it bright near the edges.
            float normalizedCurve = Mathf.Sin((1f - (_hitIndicatorTime / hitIndicatorTime)) * Mathf.PI);
            hitToEnemyIndicatorCanvasGroup.alpha = Mathf.Sqrt(normalizedCurve);
            yield return null;
        }
        hitToEnemyIndicatorCanvasGroup.alpha = 0f;
        _hitIndicatorTracker = null;
    }

    private void CreateFlyDamage(Vector3 position, int damage)
    {
        // One floating damage number per hit, placed in the decorators layer at the impact point.
        GameObject flyDamageGO = Instantiate(flyDamagePrefab, _decoratorsLayer);
        flyDamageGO.SetActive(true);
        flyDamageGO.GetComponent<FlyDamage>().SetTarget(position, damage);
    }

    private void OnObjectOutlined(NotificationType notificationType, object notificationParams = null)
    {
        // Red crosshair while a non-null payload is sent, white when it is null; both use alpha
        // 0.8.
        crosshairCamera.color = notificationParams != null ? new Color(1f, 0f, 0f, 0.8f) : new Color(1f, 1f, 1f, 0.8f);
    }

    private void OnDamageHandlerCreated(NotificationType notificationType, object notificationParams = null)
    {
        if (notificationParams == null)
        {
            return;
        }
    }

    private void CreateEnemyHealthWidget(GameObject target)
    {
        GameObject widget = Instantiate(enemyHealthWidgetPrefab, _decoratorsLayer);
        widget.SetActive(true);
        widget.GetComponent<EnemyHealthWidget>().SetTarget(target);
    }

}
