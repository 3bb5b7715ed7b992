/// <summary>
/// The CSV copy's writer row: the smallest form ExpandoObjectWriter needs (its options and
/// writing one field); the CSV copy's step completes it.
/// </summary>
internal interface Target
{
    IWriterConfiguration Options();

    void Write<T>(T field);
}
