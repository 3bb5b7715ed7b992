using System;

/// <summary>
/// An error while records are written, with the writing state: a record type with no mapped
/// members (ActionBinder).
/// </summary>
[Serializable]
internal class WriterException : LookupException
{
    public WriterException(HostProvider provider, string message) : base(provider, message)
    {
    }
}
