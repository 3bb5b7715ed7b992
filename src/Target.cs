/// <summary>
/// The record a CSV writer is writing, as its converters see it: a converter that writes several
/// fields adds them here.
/// </summary>
internal interface Target
{
    HostProvider GetContext();

    void WriteField(string field);

    void WriteField<T>(T field);
}
