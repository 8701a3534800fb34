/*
 * Holds a stat's current, next and skill text; GetCurrentValue returns current alone when next is
 * empty, otherwise current followed by a colored next value, prefixed with a plus when
 * nextPositive.
 */
using DG.Tweening;
using Notifications;
using UnityEngine;
using SeltaRia.Attributes;
using SeltaRia.Core;

public class InfoUpgradeParams
{
    public string current;
    public string next;
    public string bySkill;
    public bool nextPositive;

    public string GetCurrentValue()
    {
        if (string.IsNullOrEmpty(next))
        {
            return current;
        }
        
        return $"{current}<color={(nextPositive ? "#00B226FF" : "#00B226FF")}>{(nextPositive ? "+" : string.Empty)}{next}</color>";
    }
}
