/*
 * Event data that holds a proxy failure exception and exposes its Host as Category and its
 * Message.
 */
using System;

/// <summary>
/// Event data describing a proxy failure.
/// </summary>
internal sealed class ErrorEventArgs : EventArgs
{
    private readonly ProxyFailureException _error;

    internal ErrorEventArgs(ProxyFailureException error)
    {
        // The error is checked before it is stored, and the getters read _error with no null
        // checks.
        Guard.RequireNotNull(error, "error");
        _error = error;
    }

    public ProxyFailureException Error
    {
        get { return _error; }
    }

    public string Category
    {
        get { return _error.Host; }
    }

    public string Message
    {
        get { return _error.Message; }
    }
}
