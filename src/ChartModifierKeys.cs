using System;

/// <summary>
/// The modifier keys held during a chart input event; ControlAlt is Control and Alt together, as
/// the controller binds it.
/// </summary>
[Flags]
internal enum ChartModifierKeys
{
    None = 0,
    Control = 1,
    Alt = 2,
    ControlAlt = Control | Alt,
    Shift = 4
}
