/// <summary>
/// A ChannelConfig switch; its setter accepts 0 through Yes.
/// </summary>
internal enum ChannelMode
{
    No,
    Yes
}
