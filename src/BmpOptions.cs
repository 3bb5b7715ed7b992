/// <summary>
/// Options of the BMP encoder (resolution).
/// </summary>
internal sealed class BmpOptions : CodecOptions
{
}
