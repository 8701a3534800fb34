/*
 * Shows the current tank's active abilities as HUD slots: each slot's button image fills with how
 * much reload is left, its timer text shows the remaining seconds, and its icon is loaded by
 * ability type. Update keeps calling Init until the camera's current tank has an AbilityController
 * with an ability list, so the widget binds lazily. ActivateAbility is the slot's button entry
 * point, and on a successful activation it passes the duration and icon to an
 * ActiveAbilityIndicator found under the same root.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class AbilityWidget : MonoBehaviour
{
    protected RTC_MainCamera mainCamera;

    private ActiveAbilityIndicator _activeAbilityIndicator;

    public Image[] buttons;
    public Text[] timers;
    public Image[] icons;

    private AbilityController _abilityController;

    protected RTC_MainCamera MainCamera
    {
        // Searches the scene only while the cached reference is null, then reuses it; OnDestroy
        // clears it.
        get { return mainCamera ?? (mainCamera = FindObjectOfType<RTC_MainCamera>()); }
    }

    void Init()
    {
        // All slots are hidden first, so they stay hidden whenever no tank or controller is found.
        for (int i = 0; i < buttons.Length; i++)
        {
            buttons[i].transform.parent.gameObject.SetActive(false);
        }

        if (MainCamera == null || MainCamera.currentTank == null)
        {
            return;
        }

        this._abilityController = this.MainCamera.currentTank.gameObject.GetComponent<AbilityController>();

        if (_abilityController == null || _abilityController.ActiveAbilities == null)
        {
            return;
        }

        for (int i = 0; i < buttons.Length; i++)
        {
            // Slots past the ability count stay hidden; icons and timers are indexed with the same
            // i, so they must be at least as long as buttons.
            buttons[i].transform.parent.gameObject.SetActive(i < _abilityController.ActiveAbilities.Count);
            if (i < _abilityController.ActiveAbilities.Count)
            {
                string iconsPath = "Media/AbilityIcons/" + _abilityController.ActiveAbilities[i].abilityType;
                icons[i].sprite = Resources.Load<Sprite>(iconsPath);
            }
        }
    }

    void OnDestroy()
    {
        mainCamera = null;
    }

    void Update()
    {
        if (_abilityController == null || _abilityController.ActiveAbilities == null)
        {
            Init();
            return;
        }

        for (int i = 0; i < buttons.Length; i++)
        {
            if (i >= _abilityController.ActiveAbilities.Count)
            {
                continue;
            }
            // The fill is one minus the reload progress, e.g. progress 0.25 gives 0.75, and the
            // image is hidden once the fill reaches 0.
            buttons[i].fillAmount = 1 - _abilityController.ActiveAbilities[i].GetReloadingProgress();
            buttons[i].gameObject.SetActive(buttons[i].fillAmount > 0);
            float remainedTime = _abilityController.ActiveAbilities[i].GetReloadingRemainedTime();
            // The "0" format rounds, so 2.6 seconds shows "3"; the text is blank once reloading is
            // over.
            timers[i].text = remainedTime > 0 ? $"{remainedTime:0}" : String.Empty;
        }
    }

    public void ActivateAbility(int index)
    {
        if (_abilityController == null)
        {
            return;
        }

        if (_activeAbilityIndicator == null)
        {
            _activeAbilityIndicator = transform.root.gameObject.GetComponentInChildren<ActiveAbilityIndicator>();
        }

        // The index is not range-checked against the ability list.
        if (_abilityController.ActiveAbilities[index].ActivateAbility())
        {
            _activeAbilityIndicator.AddIndicator(_abilityController.ActiveAbilities[index].durationTime, icons[index].sprite);
        }
    }
}
