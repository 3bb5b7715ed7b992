/// <summary>
/// A report node with a label; labelled items are numbered in report order.
/// </summary>
internal abstract class LabeledItem : SceneNode
{
    private string label;
    private int index;

    public string Label()
    {
        return label;
    }

    public void SetLabel(string value)
    {
        label = value;
    }

    public int Index()
    {
        return index;
    }

    public void SetIndex(int value)
    {
        index = value;
    }
}
