/// <summary>
/// Options of the PNG encoder (resolution).
/// </summary>
internal sealed class PngOptions : CodecOptions
{
}
