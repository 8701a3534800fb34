/*
 * Counts down an ability's duration, showing whole seconds and a fill image that falls from 1 to
 * 0, then asks its ActiveAbilityIndicator to remove it. Init and activeAbilityIndicator must both
 * be set before the first Update.
 */
using UnityEngine;
using UnityEngine.UI;

public class ActiveAbilityTimer : MonoBehaviour
{
    public Text text;
    public Image icon;
    public Image iconTimer;

    private float _timer;
    private float _timerStart;
    
    [System.NonSerialized]
    public ActiveAbilityIndicator activeAbilityIndicator;
    
    protected RTC_MainCamera mainCamera;
    
    protected RTC_MainCamera MainCamera
    {
        get { return mainCamera ?? (mainCamera = FindObjectOfType<RTC_MainCamera>()); }
    }

    public void Init(float time)
    {
        _timerStart = time;
        _timer = _timerStart;
        iconTimer.fillAmount = 1f;
    }
    
    void Update()
    {
        // Removal also happens when there is no camera or current tank. Example: start 10 and 2.5
        // left gives text "3" and fill 0.25.
        if (_timer > 0 && MainCamera != null && MainCamera.currentTank != null)
        {
            _timer -= Time.deltaTime;
            _timer = Mathf.Max(_timer, 0f);
            text.text = $"{Mathf.CeilToInt(_timer):0}";
            iconTimer.fillAmount = _timer / _timerStart;
            return;
        }
        
        activeAbilityIndicator.RemoveIndicator(this);
    }
}
