using System;
using System.Runtime.Serialization;

/// <summary>
/// A failure while a converter or the serializer turns JSON into a value or back; carries the line,
/// position and path of the reader when one is given.
/// </summary>
[Serializable]
internal sealed class CodedException : ProxyException
{
    private readonly int lineNumber;
    private readonly int linePosition;
    private readonly string path;

    public CodedException(string message) : base(message)
    {
    }

    public CodedException(string message, Exception innerException) : base(message, innerException)
    {
    }

    public CodedException(string message, string path, int lineNumber, int linePosition, Exception innerException) : base(message, innerException)
    {
        this.path = path;
        this.lineNumber = lineNumber;
        this.linePosition = linePosition;
    }

    private CodedException(SerializationInfo info, StreamingContext context) : base(info, context)
    {
    }

    public int GetLineNumber() => lineNumber;

    public int GetLinePosition() => linePosition;

    public string GetPath() => path;

    internal static CodedException Wrap(JsonReader reader, string message)
    {
        return Wrap(reader, message, null);
    }

    internal static CodedException Wrap(JsonReader reader, string message, Exception innerException)
    {
        return Wrap(reader as IJsonLineInfo, reader.Path, message, innerException);
    }

    internal static CodedException Wrap(IJsonLineInfo lineInfo, string path, string message, Exception innerException)
    {
        message = MessageFormatter2.FormatMessage(lineInfo, path, message);
        bool known = lineInfo != null && lineInfo.HasLineInfo();
        return new CodedException(message, path, known ? lineInfo.LineNumber : 0, known ? lineInfo.LinePosition : 0, innerException);
    }
}
