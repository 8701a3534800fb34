/*
 * Alert button layouts: Ok is 0, YesNo is 1, and None comes last at 2.
 */
#pragma warning disable 649

using UnityEngine;

namespace UI.Dialogs
{
    public enum AlertDialogType
    {
        Ok,
        YesNo,
        None,
    }
}
