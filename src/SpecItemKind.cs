/// <summary>
/// The kind of a SpecItem.
/// </summary>
internal enum SpecItemKind
{
    Text,
    List,
    Map
}
