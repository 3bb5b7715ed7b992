/*
 * Reader exception that keeps a separate detail string beside the message and inner exception it
 * hands to its ReaderException base; the detail is set only at construction.
 */
using System;

internal sealed class DetailedException : ReaderException
{
    private string detail;

    public DetailedException(CsvReader reader, string message) : base(reader)
    {
        Detail(message);
    }

    public DetailedException(CsvReader reader, string message, string baseMessage) : base(reader, baseMessage)
    {
        Detail(message);
    }

    public DetailedException(CsvReader reader, string message, string baseMessage, Exception inner) : base(reader, baseMessage, inner)
    {
        Detail(message);
    }

    public string Detail()
    {
        return detail;
    }

    private void Detail(string value)
    {
        detail = value;
    }
}
