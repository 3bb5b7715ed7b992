/// <summary>
/// The kind of a SpecItem.
/// </summary>
internal enum jx
{
    Text,
    List,
    Map
}
