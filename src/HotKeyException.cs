using System;

/// <summary>
/// The USB layer's exception: what its pipes and notifications throw, a DeviceException from
/// the native call inside when there is one.
/// </summary>
internal sealed class HotKeyException : Exception
{
    public HotKeyException(string message) : base(message)
    {
    }

    public HotKeyException(string message, Exception innerException) : base(message, innerException)
    {
    }
}
