using System;

/// <summary>
/// Base of the chart's input events. IsActive marks the event as handled: once an element claims
/// it, the model stops offering it to others. Flags are the modifier keys held.
/// </summary>
internal class ChartEventArgs : EventArgs
{
    private bool active;
    private Context2 flags;

    public bool IsActive()
    {
        return active;
    }

    public void IsActive(bool value)
    {
        active = value;
    }

    public Context2 Flags()
    {
        return flags;
    }

    public void SetFlags(Context2 value)
    {
        flags = value;
    }

    /// <summary>Whether Control (Level1) is held.</summary>
    public bool HasFirstFlag()
    {
        return (flags & Context2.Level1) != 0;
    }
}
