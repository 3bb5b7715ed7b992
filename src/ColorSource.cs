/// <summary>
/// The key of a chart key event (ProviderHolder), with the members the controller binds.
/// </summary>
internal enum ColorSource
{
    Source7 = 7,
    Source9 = 9,
    Source10 = 10,
    Source11 = 11,
    Source12 = 12,
    Source13 = 13,
    Source14 = 14,
    Source15 = 15,
    Source17 = 17,
    Source32 = 32,
    Source61 = 61,
    Source62 = 62
}
