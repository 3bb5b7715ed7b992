using System.Collections.Generic;

/// <summary>
/// A row of a report table; a header row (IsDirty) is written with header cells.
/// </summary>
internal sealed class ItemList
{
    private readonly List<AxisTitle> items = new List<AxisTitle>();
    private bool isDirty;

    public IList<AxisTitle> GetItems()
    {
        return items;
    }

    public bool IsDirty()
    {
        return isDirty;
    }

    public void IsDirty(bool value)
    {
        isDirty = value;
    }
}
