using System;

/// <summary>
/// The base of the CSV copy's record writers: each makes the handler that writes one record of
/// its kind through the writer row it serializes to. The smallest form ExpandoObjectWriter needs;
/// the CSV copy's step gives it its writer.
/// </summary>
internal abstract class ObjectWriter
{
    private Target serializer;

    protected Target Serializer()
    {
        return serializer;
    }

    protected abstract Action<T> CreateHandler<T>(T value);
}
