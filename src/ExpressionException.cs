using System;

/// <summary>
/// Any other error while a record is created, with the error that caused it inside.
/// </summary>
[Serializable]
internal sealed class ExpressionException : LookupException
{
    public ExpressionException(CsvReader reader, string message) : base(reader, message)
    {
    }

    public ExpressionException(CsvReader reader, string message, Exception innerException) : base(reader, message, innerException)
    {
    }
}
