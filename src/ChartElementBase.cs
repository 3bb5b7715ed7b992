using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Base of the bar series that hold a list of items of one type: the items set in code, or the
/// ones read from the items source (the records themselves when they are items, else built from
/// the value and colour fields).
/// </summary>
internal abstract class ChartElementBase<T> : PlotElementBase where T : DataPoint2
{
    private readonly List<T> items = new List<T>();

    public List<T> GetItemList()
    {
        return items;
    }

    public override IList<IndexedBase> GetItems()
    {
        return items.Cast<IndexedBase>().ToList();
    }

    /// <summary>Builds the items from the records of the items source by their fields.</summary>
    protected abstract void ConfigureCollection();

    protected internal override void Finish()
    {
        if (GetSourceItems() == null)
        {
            return;
        }
        items.Clear();
        if (Suffix() == null)
        {
            items.AddRange(GetSourceItems().OfType<T>());
            return;
        }
        ConfigureCollection();
    }
}
