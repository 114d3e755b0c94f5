/*
 * Dialog kinds as a Flags enum, where Info is the zero value.
 */
using System;

namespace com.evnetec.minigames.gui.dialog
{
    [Flags]
    public enum DialogType
    {
        Info = 0,
        Alert = 1,
    }
}
