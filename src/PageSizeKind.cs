/// <summary>
/// Standard page sizes of a PDF document.
/// </summary>
internal enum PageSizeKind
{
    A3,
    A4,
    Letter
}
