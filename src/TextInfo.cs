/// <summary>
/// A scene node that holds a string and, when processed, asks the context to write the node as a
/// wrapped paragraph.
/// </summary>
internal sealed class TextInfo : SceneNode
{
    private string _text;

    public string GetText() => _text;

    public void SetText(string text)
    {
        _text = text;
    }

    public override void ProcessSelf(Context3 context)
    {
        context.WriteWrappedParagraph(this);
    }
}
