/// <summary>
/// The record a CSV writer is writing, as its converters and record writers see it: a converter
/// that writes several fields adds them here.
/// </summary>
internal interface Target
{
    HostProvider GetContext();

    IWriterConfiguration Options();

    void WriteField(string field);

    void WriteField<T>(T field);
}
