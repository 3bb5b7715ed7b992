/// <summary>
/// The type description an ObjectConverter hands to its TypeResolver; nothing reads its contents.
/// </summary>
internal sealed class ReflectedTypeInfo
{
}
