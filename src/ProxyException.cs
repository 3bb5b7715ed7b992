using System;
using System.Runtime.Serialization;

/// <summary>
/// The error the JSON copy raises while reading, writing or querying; the message carries the path
/// and, where known, the line and position.
/// </summary>
[Serializable]
internal class ProxyException : Exception
{
    public ProxyException()
    {
    }

    public ProxyException(string message) : base(message)
    {
    }

    public ProxyException(string message, Exception innerException) : base(message, innerException)
    {
    }

    protected ProxyException(SerializationInfo info, StreamingContext context) : base(info, context)
    {
    }

    internal static ProxyException Create(IJsonLineInfo lineInfo, string path, string message)
    {
        return new ProxyException(MessageFormatter2.FormatMessage(lineInfo, path, message));
    }
}
