/// <summary>
/// Character encoding of a PDF font.
/// </summary>
internal enum FontEncoding
{
    WinAnsiEncoding
}
