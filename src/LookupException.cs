using System;

/// <summary>
/// Base of the CSV copy's errors, raised while reading (with the reading state) or while writing
/// (with the writing state).
/// </summary>
[Serializable]
internal class LookupException : Exception
{
    public LookupException(string message) : base(message)
    {
    }

    public LookupException(CsvReader reader)
    {
    }

    public LookupException(CsvReader reader, string message) : base(message)
    {
    }

    public LookupException(CsvReader reader, string message, Exception innerException) : base(message, innerException)
    {
    }

    public LookupException(HostProvider provider)
    {
    }

    public LookupException(HostProvider provider, string message) : base(message)
    {
    }

    public LookupException(HostProvider provider, string message, Exception innerException) : base(message, innerException)
    {
    }
}
