using System;

/// <summary>
/// Writes a primitive record as one field, converted by the converter of its type.
/// </summary>
internal sealed class ExpressionActionBuilder : ObjectWriter
{
    public ExpressionActionBuilder(TableTextWriter writer) : base(writer)
    {
    }

    protected override Action<T> CreateHandler<T>(T value)
    {
        return item => Serializer().WriteField<T>(item);
    }
}
