using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Base of the series that hold a list of data points: the points set in code, or the ones taken
/// from the items source when one is bound. It keeps the data range, whether x only grows (so
/// drawing and hit tests can skip the points left of the view), and finds the point under the
/// mouse for the tracker.
/// </summary>
internal abstract class Grid : ChartSeries
{
    private readonly List<DoublePoint> points = new List<DoublePoint>();
    private readonly List<DoublePoint> itemsPoints = new List<DoublePoint>();
    private bool canInterpolate;
    private bool isXMonotonic;
    private int windowStartIndex;

    public List<DoublePoint> GetPoints()
    {
        return points;
    }

    /// <summary>The points drawn: those of the items source when one is bound, else GetPoints.</summary>
    public List<DoublePoint> GetActualPoints()
    {
        return GetSourceItems() != null ? itemsPoints : points;
    }

    /// <summary>Whether the tracker may stop between two points.</summary>
    public bool CanInterpolate()
    {
        return canInterpolate;
    }

    public void CanInterpolate(bool value)
    {
        canInterpolate = value;
    }

    public bool IsXMonotonic()
    {
        return isXMonotonic;
    }

    public int GetWindowStartIndex()
    {
        return windowStartIndex;
    }

    public void SetWindowStartIndex(int value)
    {
        windowStartIndex = value;
    }

    /// <summary>Takes the points from the items source: the items that are data points.</summary>
    protected internal override void Finish()
    {
        if (GetSourceItems() == null)
        {
            return;
        }
        itemsPoints.Clear();
        itemsPoints.AddRange(GetSourceItems().OfType<DoublePoint>());
    }

    protected internal override void Close()
    {
        base.Close();
        List<DoublePoint> actual = GetActualPoints();
        UpdateRange(actual);
        isXMonotonic = true;
        for (int i = 1; i < actual.Count; i++)
        {
            if (actual[i].GetX() < actual[i - 1].GetX())
            {
                isXMonotonic = false;
                break;
            }
        }
        windowStartIndex = 0;
    }

    /// <summary>
    /// The point under the screen point: on the line between two points when interpolating (and
    /// allowed), else the nearest point. The tracker text is the series' tracker format filled
    /// with the title, the axis titles and the two values.
    /// </summary>
    public override HitResult FindCandidate(Point2D point, bool interpolate)
    {
        if (interpolate && !CanInterpolate())
        {
            return null;
        }
        List<DoublePoint> actual = GetActualPoints();
        HitResult result = interpolate ? GetNearestInterpolatedPoint(actual, point) : null;
        if (result == null)
        {
            result = GetNearestPoint(actual, point);
        }
        if (result != null)
        {
            result.SetText(FormatHelpers.FormatTemplate(GetCulture(), GetTitle(), result.GetItem(), new object[]
            {
                GetLabel(),
                XAxis().Title() ?? StringTable.Lookup(1354098691),
                XAxis().FormatValue(result.GetDataPoint().GetX()),
                YAxis().Title() ?? StringTable.Lookup(1354099195),
                YAxis().FormatValue(result.GetDataPoint().GetY())
            }));
        }
        return result;
    }

    /// <summary>The item behind a point: the point itself when no items source is bound.</summary>
    protected override object GetItem(int index)
    {
        if (GetSourceItems() == null && index >= 0 && index < points.Count)
        {
            return points[index];
        }
        return base.GetItem(index);
    }
}
