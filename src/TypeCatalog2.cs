/// <summary>
/// The catalog a TypeBinding2 pairs with a type; nothing reads its contents.
/// </summary>
internal sealed class TypeCatalog2
{
}
