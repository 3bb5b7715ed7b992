/*
 * Exception for parse failures that stores a line, a column and the reader's path next to its
 * message. The Create overloads all lead to the last one. That overload formats the message
 * through MessageFormatter2 with the reader and path, and takes the position from the reader when
 * one is available.
 */
using System;

[Serializable]
internal sealed class ParseException : ProxyException
{
    private readonly int lineNumber;
    private readonly int linePosition;
    /// <summary>
    /// Holds the reader path passed to Create, so Source() returns that path.
    /// </summary>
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

    internal static ParseException Create(JsonReader runner, string message)
    {
        return ParseException.Create(runner, message, null);
    }

    internal static ParseException Create(JsonReader runner, string message, Exception innerException)
    {
        // A runner that is not an IJsonLineInfo yields a null reader, which gives position 0,0.
        var reader = runner as IJsonLineInfo;
        // The path is read from the runner even when it has no line info.
        var path = runner.Path;
        return ParseException.Create(reader, path, message, innerException);
    }

    internal static ParseException Create(IJsonLineInfo reader, string path, string message, Exception innerException)
    {
        // The message is reformatted with the position and path before the exception is built.
        message = MessageFormatter2.FormatMessage(reader, path, message);
        int line;
        int column;
        // Line info is used only when a reader exists and reports that it has some; otherwise 0,0
        // stands for "unknown".
        if (reader != null && reader.HasLineInfo())
        {
            line = reader.LineNumber;
            column = reader.LinePosition;
        }
        else
        {
            line = 0;
            column = 0;
        }

        return new ParseException(message, path, line, column, innerException);
    }
}
