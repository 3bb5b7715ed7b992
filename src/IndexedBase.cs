/// <summary>
/// Stores an index that starts at -1, meaning unset.
/// </summary>
internal abstract class IndexedBase {
    private int index;
    protected IndexedBase() {
        Index = -1;
    }
    public int Index {
        get { return index; }
        set { index = value; }
    }
    /// <summary>
    /// Any negative index, not just -1, yields the fallback.
    /// </summary>
    internal int ResolveIndex(int fallback) {
        if (Index >= 0) {
            return Index;
        }
        return fallback;
    }
}
