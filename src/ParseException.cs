using System;

[Serializable]
internal sealed class ParseException : ProxyException
{
    private readonly int lineNumber;
    private readonly int linePosition;
    private readonly string source;

    public ParseException(string message, string source, int lineNumber, int linePosition, Exception innerException) : base(message, innerException)
    {
        this.source = source;
        this.lineNumber = lineNumber;
        this.linePosition = linePosition;
    }

    public int Line() => this.lineNumber;

    public int Column() => this.linePosition;

    public string Source() => this.source;

    /// <summary>
    /// Builds the message and position from the current parse state. Line and column fall back to 0
    /// when they are not available.
    /// </summary>
    internal static ParseException Create(IPipelineRunner runner, string message)
    {
        return ParseException.Create(runner, message, null);
    }

    internal static ParseException Create(IPipelineRunner runner, string message, Exception innerException)
    {
        // A runner that is not an ITokenReader yields a null reader, which gives position 0,0.
        var reader = runner as ITokenReader;
        var path = runner.__n2c41090e1f6f2476654a39a0();
        return ParseException.Create(reader, path, message, innerException);
    }

    internal static ParseException Create(ITokenReader reader, string path, string message, Exception innerException)
    {
        // The message is formatted with the reader and path before it is stored, so Message
        // already carries that context.
        message = MessageFormatter2.fkq(reader, path, message);
        int line;
        int column;
        // Position is read only when a reader exists and this check passes; otherwise both values
        // are 0.
        if (reader != null && reader.__ne79728860c5d3a2c33efd210())
        {
            line = reader.__ne79728860c5d3a2c33efd210();
            column = reader.__nff8bfd64a43d56d7db4ea364();
        }
        else
        {
            line = 0;
            column = 0;
        }

        return new ParseException(message, path, line, column, innerException);
    }
}
