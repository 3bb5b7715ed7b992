using System;

/// <summary>
/// Base of the chart's input events. IsActive marks the event as handled: once an element claims
/// it, the model stops offering it to others. Flags are the modifier keys held.
/// </summary>
internal class ChartEventArgs : EventArgs
{
    private bool active;
    private ChartModifierKeys flags;

    public bool IsActive()
    {
        return active;
    }

    public void IsActive(bool value)
    {
        active = value;
    }

    public ChartModifierKeys Flags()
    {
        return flags;
    }

    public void SetFlags(ChartModifierKeys value)
    {
        flags = value;
    }

    /// <summary>Whether Control is held.</summary>
    public bool HasFirstFlag()
    {
        return (flags & ChartModifierKeys.Control) != 0;
    }
}
