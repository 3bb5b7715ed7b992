/// <summary>
/// Connection information carrying an index
/// </summary>
internal sealed class IndexHolder : ConnectionInfo
{
    private int index;

    public int GetIndex()
    {
        return index;
    }

    public void SetIndex(int value)
    {
        // Any value is stored as it is, with no range check.
        index = value;
    }
}
