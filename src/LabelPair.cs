/// <summary>
/// Scene node holding a prefix and a suffix string; processing it passes the whole node to the
/// context's WriteLabelPair.
/// </summary>
internal sealed class LabelPair : SceneNode
{
    private string prefix;

    private string suffix;

    public string Prefix()
    {
        return prefix;
    }

    public void Prefix(string value)
    {
        prefix = value;
    }

    public string Suffix()
    {
        return suffix;
    }

    public void Suffix(string value)
    {
        suffix = value;
    }

    public override void ProcessSelf(Context3 context)
    {
        context.WriteLabelPair(this);
    }
}
