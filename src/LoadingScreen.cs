/*
 * Loading screen dialog that only inherits BaseDialogController behaviour.
 */
using UnityEngine;
using UnityEngine.UI;
using UI.ThreeDimensional;
using SeltaRia.Attributes;

public class LoadingScreen : BaseDialogController
    {
    }
