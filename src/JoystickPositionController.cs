/*
 * Floating on-screen joystick driven by Lean Touch. The first finger pressed at or below and left
 * of topRightCorner claims it, and the joystick jumps under that finger. While held, the stick
 * follows the finger, clamped to range, and publishes axis values. On release the inputs are
 * zeroed and the joystick eases back to where it started. The claimed finger's index is added to
 * bl_TouchHelper's ignore list and removed on release.
 */
using Lean.Touch;
using UnityEngine;

public class JoystickPositionController : MonoBehaviour
{
    private LeanFinger _finger;
    public CanvasGroup joystickCanvasGroup;

    /// <summary>
    /// Both axes fall in -1 to 1 and read 0 inside deathZone.
    /// </summary>
    [System.NonSerialized]
    public float verticalInput;
    [System.NonSerialized]
    public float horizontalInput;

    public RectTransform stick;
    public RectTransform topRightCorner;

    public float hideAlpha = 0.3f;
    public float range = 35f;
    public float changeStateSpeed = 2f;
    public float returnToOriginalSpeed = 10f;
    public float deathZone = 0.1f;
    /// <summary>
    /// Screen position captured in Start and used as the target of the return lerp.
    /// </summary>
    private Vector3 _originalPosition;

    void Start()
    {
        _originalPosition = joystickCanvasGroup.transform.position;
    }

    void Update()
    {
        // Alpha moves toward 1 while held and toward hideAlpha otherwise; at speed 2, going from
        // 0.3 to 1 takes 0.35 s.
        joystickCanvasGroup.alpha = Mathf.MoveTowards(joystickCanvasGroup.alpha, _finger != null ? 1f : hideAlpha, Time.deltaTime * changeStateSpeed);
        if (_finger != null)
        {
            stick.position = _finger.ScreenPosition;

            Vector3 tempVector = stick.position - joystickCanvasGroup.transform.position;
            // The clamp is circular. With range 35, a finger 70 px to the right puts the stick at
            // 35 px, giving horizontalInput 1. A full diagonal gives about 0.707 on each axis.
            if (tempVector.magnitude > range)
            {
                stick.position = joystickCanvasGroup.transform.position + tempVector.normalized * range;
            }
            verticalInput = (stick.position.y - joystickCanvasGroup.transform.position.y) / range;
            horizontalInput = (stick.position.x - joystickCanvasGroup.transform.position.x) / range;

            // Dead zone per axis: with 0.1 and range 35, an offset under 3.5 px on an axis reads
            // 0.
            if (Mathf.Abs(verticalInput) <= deathZone)
            {
                verticalInput = 0f;
            }
            if (Mathf.Abs(horizontalInput) <= deathZone)
            {
                horizontalInput = 0f;
            }
        } else
        {
            verticalInput = 0f;
            horizontalInput = 0f;
            stick.localPosition = Vector3.zero;
            // Lerping by a fraction each frame eases the joystick back, moving more slowly the
            // closer it gets to the start.
            joystickCanvasGroup.transform.position = Vector3.Lerp(joystickCanvasGroup.transform.position, _originalPosition, returnToOriginalSpeed * Time.deltaTime);
        }
    }

    void OnEnable()
    {
        LeanTouch.OnFingerDown += OnFingerDown;
        LeanTouch.OnFingerUp += OnFingerUp;
    }

    void OnDisable()
    {
        // Releasing the held finger first takes its index off the ignore list.
        if (_finger != null)
        {
            OnFingerUp(_finger);
        }
        LeanTouch.OnFingerDown -= OnFingerDown;
        LeanTouch.OnFingerUp -= OnFingerUp;
        _finger = null;
        verticalInput = 0f;
        horizontalInput = 0f;
    }

    private void OnFingerDown(LeanFinger finger)
    {
        // Only one finger drives the joystick; others are ignored until it is released.
        if (_finger == null)
        {
            if (finger.ScreenPosition.x <= topRightCorner.position.x)
            {
                if (finger.ScreenPosition.y <= topRightCorner.position.y && finger.ScreenPosition.x <= topRightCorner.position.x)
                {
                    _finger = finger;
                    joystickCanvasGroup.transform.position = finger.ScreenPosition;
                    if (!bl_TouchHelper.Instance.ActiveIgnoreTouches.Contains(_finger.Index))
                        bl_TouchHelper.Instance.ActiveIgnoreTouches.Add(_finger.Index);
                }
            }
        }
    }

    private void OnFingerUp(LeanFinger finger)
    {
        // Releases of fingers other than the claimed one are ignored.
        if (_finger == finger)
        {
            if (bl_TouchHelper.Instance.ActiveIgnoreTouches.Contains(_finger.Index))
                bl_TouchHelper.Instance.ActiveIgnoreTouches.Remove(_finger.Index);
            _finger = null;
        }
    }
}
