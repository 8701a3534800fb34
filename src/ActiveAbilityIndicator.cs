/*
 * Spawns one countdown entry per activated ability inside a grid and removes it when that entry's
 * timer calls back. AddIndicator instantiates the prefab, gives its ActiveAbilityTimer the
 * duration, icon and a back-reference, and tracks it in a list.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ActiveAbilityIndicator : MonoBehaviour
{
    public GameObject abilityTimerPrefab;
    public GridLayoutGroup grid;

    private List<ActiveAbilityTimer> _activeAbilityTimers = new List<ActiveAbilityTimer>();

    public void AddIndicator(float timer, Sprite abilitySprite)
    {
        // Abilities with no positive duration get no entry.
        if (timer <= 0)
        {
            return;
        }

        GameObject activeAbilityTimerGO = Instantiate(abilityTimerPrefab, grid.transform);
        ActiveAbilityTimer activeAbilityTimer = activeAbilityTimerGO.GetComponent<ActiveAbilityTimer>();
        if (activeAbilityTimer != null)
        {
            activeAbilityTimer.Init(timer);
            activeAbilityTimer.activeAbilityIndicator = this;
            activeAbilityTimer.icon.sprite = abilitySprite;
            _activeAbilityTimers.Add(activeAbilityTimer);
        }
        activeAbilityTimerGO.SetActive(true);
    }

    public void RemoveIndicator(ActiveAbilityTimer activeAbilityTimer)
    {
        _activeAbilityTimers.Remove(activeAbilityTimer);
        // Destroy only takes effect at the end of the frame, so the entry is unparented first to
        // leave the grid at once.
        activeAbilityTimer.gameObject.transform.parent = null;
        Destroy(activeAbilityTimer.gameObject);
    }
}
