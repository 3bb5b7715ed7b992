using System;

/// <summary>
/// The modifier keys held during a chart input event. Level1 is Control, Level2 Alt and Level4
/// Shift; Level3 is Control and Alt together, as the controller binds it.
/// </summary>
[Flags]
internal enum Context2
{
    Level0 = 0,
    Level1 = 1,
    Level2 = 2,
    Level3 = Level1 | Level2,
    Level4 = 4
}
