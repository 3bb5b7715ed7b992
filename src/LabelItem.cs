/// <summary>
/// A heading of the report: its level (1 is the top) and its text.
/// </summary>
internal sealed class LabelItem : SceneNode
{
    private int index;
    private string value;

    public int Index()
    {
        return index;
    }

    public void Index(int level)
    {
        index = level;
    }

    public string Value()
    {
        return value;
    }

    public void Value(string text)
    {
        value = text;
    }

    public override void ProcessSelf(Context3 context)
    {
        context.WriteLineItem(this);
    }

    public override string ToString()
    {
        return Value();
    }
}
