using System;

/// <summary>
/// Input that fails a check while records are read: a missing header or a field that a member's
/// validation rejects (DetailedException).
/// </summary>
[Serializable]
internal class ReaderException : LookupException
{
    public ReaderException(CsvReader reader) : base(reader)
    {
    }

    public ReaderException(CsvReader reader, string message) : base(reader, message)
    {
    }

    public ReaderException(CsvReader reader, string message, Exception innerException) : base(reader, message, innerException)
    {
    }
}
