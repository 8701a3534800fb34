/*
 * While active, outlines every other object's OutlineList in colour index 1. Activation finds
 * every OutlineList in the scene and stores them, and deactivation turns off the same stored set.
 */
using UnityEngine;

public class XrayActiveAbility : BaseActiveAbility
{
    public const int ShaderColorIndex = 1;
    cakeslice.OutlineList[] _outlineLists;

    protected override void OnAbilityActivate()
    {
        base.OnAbilityActivate();

        _outlineLists = FindObjectsOfType<cakeslice.OutlineList>();

        foreach (var outlineList in _outlineLists)
        {
            // Skipping lists under this object's own root keeps its own unit unhighlighted. The
            // null check covers lists destroyed since activation.
            if (outlineList == null || outlineList.transform.root == transform.root)
                continue;

            outlineList.Activate(ShaderColorIndex);
        }
    }

    protected override void OnAbilityDeactivate()
    {
        base.OnAbilityDeactivate();

        foreach (var outlineList in _outlineLists)
        {
            if (outlineList == null || outlineList.transform.root == transform.root)
                continue;

            outlineList.Deactivate(ShaderColorIndex);
        }
    }
}
