/// <summary>
/// The options an ObjectConverter hands to its TypeResolver; nothing reads its contents.
/// </summary>
internal sealed class ConversionOptions
{
}
