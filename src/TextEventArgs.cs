/// <summary>
/// Event data carrying one text value that must be neither null nor empty.
/// </summary>
internal sealed class TextEventArgs : System.EventArgs {
    private readonly string text;
    internal TextEventArgs(string text) {
        if (text == null) {
            throw new System.ArgumentNullException(StringTable.Lookup(1354054110), StringTable.Lookup(1354052700));
        }
        if (text.Length == 0) {
            throw new System.ArgumentException(StringTable.Lookup(1354054097), StringTable.Lookup(1354054066));
        }
        this.text = text;
    }
    /// <summary>
    /// Empty is built through the same constructor, so the looked-up text must be non-empty or type
    /// initialization fails.
    /// </summary>
    internal static readonly TextEventArgs Empty = new TextEventArgs(StringTable.Lookup(1354054053));
    public string Text() {
        return this.text;
    }
}
