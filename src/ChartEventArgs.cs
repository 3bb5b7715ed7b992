using System;

/// <summary>
/// Base of the chart's input events. IsActive marks the event as handled: once an element claims
/// it, the model stops offering it to others.
/// </summary>
internal class ChartEventArgs : EventArgs
{
    private bool active;

    public bool IsActive()
    {
        return active;
    }

    public void IsActive(bool value)
    {
        active = value;
    }
}
