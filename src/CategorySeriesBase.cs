using System.Collections.Generic;

/// <summary>
/// Base of the series whose items sit in the categories of a category axis (SplineModel): the
/// axis asks it for the items, each of which knows its category, and for the share of a category
/// the series' bars take.
/// </summary>
internal abstract class CategorySeriesBase : ChartSeries
{
    /// <summary>The items; an item with no category index of its own takes its position.</summary>
    public abstract IList<IndexedBase> GetItems();

    /// <summary>The width of the series' bars relative to the other series in a category.</summary>
    public abstract double GetWeight();

    /// <summary>The width of one bar in axis units, from the weights of all series in a category.</summary>
    protected abstract double GetBarWidth();

    /// <summary>The category axis the items belong to.</summary>
    protected abstract SplineModel GetSplineModel();
}
