/// <summary>
/// Pairs a chart key with a set of modifier keys and compares two such pairs for equality through
/// the EquatableBase override.
/// </summary>
internal sealed class ScopeKey : EquatableBase {
    private ChartModifierKeys context;
    private ChartKey scope;
    /// <summary>
    /// Context defaults to no modifier keys when omitted.
    /// </summary>
    public ScopeKey(ChartKey scope, ChartModifierKeys context = default(ChartModifierKeys)) {
        Scope = scope;
        Context = context;
    }
    public ChartModifierKeys Context {
        get { return context; }
        set { context = value; }
    }
    public ChartKey Scope {
        get { return scope; }
        set { scope = value; }
    }
    /// <summary>
    /// Returns true only when other is a ScopeKey with the same context and scope; null or any
    /// other EquatableBase subtype returns false.
    /// </summary>
    public override bool Equals(EquatableBase other) {
        ScopeKey key = other as ScopeKey;
        if (key == null) {
            return false;
        }
        if (key.Context == Context) {
            return key.Scope == Scope;
        }
        return false;
    }
}
