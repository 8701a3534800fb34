/*
 * Bit flags for dialog creation that combine with bitwise OR; None means no options.
 */
using System;

namespace UI
{
    [Flags]
    public enum DialogCreationOptions
    {
        None = 0,

        CreateWithoutDisplaying = 0x01,

        DisplayWithoutAnimation = 0x02,

        NoShroud = 0x04,

        DontRemoveOnSceneChange = 0x08
    }
}
