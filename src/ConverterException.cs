using System;

/// <summary>
/// A converter or a member map set up in a way that can't work.
/// </summary>
[Serializable]
internal sealed class ConverterException : LookupException
{
    public ConverterException(string message) : base(message)
    {
    }
}
