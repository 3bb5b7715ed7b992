/// <summary>
/// Filter method of a PNG image header.
/// </summary>
internal enum FilterMethod : byte
{
    Adaptive = 0
}
