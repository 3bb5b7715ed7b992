/// <summary>
/// Holds a component's title, visibility and lock flags, a Column array, and a selected and last
/// index that both start at -1 until set. Kind identifies this component with the value 3.
/// </summary>
internal sealed class TransferState : BaseComponent
{
    private string title;
    private bool isVisible;
    private bool isLocked;
    private Column[] items;
    /// <summary>
    /// The setters do not check either index against the length of items, and items stays null
    /// until SetItems is called.
    /// </summary>
    private int selectedIndex = -1;
    private int lastIndex = -1;

    public TransferState()
    {
    }

    public string GetTitle()
    {
        return title;
    }

    public void SetTitle(string value)
    {
        title = value;
    }

    public bool GetIsVisible()
    {
        return isVisible;
    }

    public void SetIsVisible(bool value)
    {
        isVisible = value;
    }

    public bool GetIsLocked()
    {
        return isLocked;
    }

    public void SetIsLocked(bool value)
    {
        isLocked = value;
    }

    public Column[] GetItems()
    {
        return items;
    }

    public void SetItems(Column[] value)
    {
        items = value;
    }

    public int GetSelectedIndex()
    {
        return selectedIndex;
    }

    public void SetSelectedIndex(int value)
    {
        selectedIndex = value;
    }

    public int GetLastIndex()
    {
        return lastIndex;
    }

    public void SetLastIndex(int value)
    {
        lastIndex = value;
    }

    /// <summary>
    /// Reports kind 3 for this component.
    /// </summary>
    public override byte Kind()
    {
        return 3;
    }
}
