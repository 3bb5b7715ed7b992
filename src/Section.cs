/// <summary>
/// A labelled report item whose content is written as it is (a drawing's markup).
/// </summary>
internal sealed class Section : LabeledItem
{
    private string content;

    public string GetContent()
    {
        return content;
    }

    public void SetContent(string value)
    {
        content = value;
    }

    public override void ProcessSelf(Context3 context)
    {
        context.WriteSection(this);
    }
}
