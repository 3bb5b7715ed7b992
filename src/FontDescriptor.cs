/// <summary>
/// Subtype of a PDF font; the standard Type1 fonts need no font descriptor or widths in the file.
/// </summary>
internal enum FontDescriptor
{
    Type1
}
