/// <summary>
/// Holds a Type and a TypeCatalog2 fixed at construction and returns them unchanged; neither
/// argument is checked for null.
/// </summary>
internal sealed class TypeBinding2 {
    private readonly global::System.Type type;

    private readonly TypeCatalog2 catalog;

    public TypeBinding2(global::System.Type type, TypeCatalog2 catalog) {
        this.type = type;
        this.catalog = catalog;
    }

    public global::System.Type ResolveType() {
        return this.type;
    }

    public TypeCatalog2 GetBinding() {
        return this.catalog;
    }
}
