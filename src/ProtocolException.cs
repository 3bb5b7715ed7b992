using System;

/// <summary>
/// A proxy that does not answer as the SOCKS 5 protocol says.
/// </summary>
[Serializable]
internal sealed class ProtocolException : Exception
{
    public ProtocolException(string message) : base(message)
    {
    }

    public ProtocolException(string message, Exception inner) : base(message, inner)
    {
    }
}
