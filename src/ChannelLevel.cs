/// <summary>
/// The ChannelConfig level; its setter accepts None through Backwards.
/// </summary>
internal enum ChannelLevel
{
    None,
    Backwards
}
