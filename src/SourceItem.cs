/// <summary>
/// Holds a column reference, a display label and an enabled flag behind paired getter and setter
/// methods, and reports the constant component kind 4 through its Kind override.
/// </summary>
sealed class SourceItem : BaseComponent
{
    private Column source;
    private string label;
    private bool enabled;

    public Column Source()
    {
        return this.source;
    }

    public void Source(Column value)
    {
        this.source = value;
    }

    public string Label()
    {
        return this.label;
    }

    public void Label(string value)
    {
        this.label = value;
    }

    public bool Enabled()
    {
        return this.enabled;
    }

    public void Enabled(bool value)
    {
        this.enabled = value;
    }

    public override byte Kind()
    {
        return 4;
    }
}
