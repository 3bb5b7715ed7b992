/// <summary>
/// Base of the gesture handlers that act on a chart: the chart, and the horizontal and vertical
/// axes (PrimaryChild, SecondaryChild) under the point where the gesture started.
/// </summary>
internal abstract class ElementBase<T> : Container<T> where T : ChartEventArgs
{
    private readonly Chart chart;
    private Element3 primaryChild;
    private Element3 secondaryChild;

    protected ElementBase(Chart chart) : base(chart)
    {
        this.chart = chart;
    }

    public Chart Context()
    {
        return chart;
    }

    public Element3 PrimaryChild()
    {
        return primaryChild;
    }

    public Element3 SecondaryChild()
    {
        return secondaryChild;
    }

    /// <summary>
    /// Picks the axes at the position: inside the plot area the model's default horizontal and
    /// vertical axes; beside it, the first axis on that edge alone, so that a gesture over an axis
    /// acts on that axis only. No model, no axes.
    /// </summary>
    protected void UpdateChildren(Point2D position)
    {
        primaryChild = null;
        secondaryChild = null;
        Document2 document = chart.Document();
        if (document == null)
        {
            return;
        }
        Bounds area = document.GetPlotArea();
        bool inX = position.X() >= area.Left() && position.X() <= area.Right();
        bool inY = position.Y() >= area.Bottom() && position.Y() <= area.Top();
        if (inX && inY)
        {
            primaryChild = document.GetDefaultXAxis();
            secondaryChild = document.GetDefaultYAxis();
        }
        else if (inX)
        {
            primaryChild = FindAxis(document, position.Y() < area.Bottom() ? AxisPosition.Top : AxisPosition.Bottom);
        }
        else if (inY)
        {
            secondaryChild = FindAxis(document, position.X() < area.Left() ? AxisPosition.Left : AxisPosition.Right);
        }
    }

    private static Element3 FindAxis(Document2 document, AxisPosition edge)
    {
        foreach (Element3 axis in document.GetAxes())
        {
            if (axis.GetPosition() == edge && axis.SupportsNumbers())
            {
                return axis;
            }
        }
        return null;
    }

    /// <summary>The data point under the screen point, on the axes picked; NaN for a missing axis.</summary>
    protected DoublePoint HitTest(double x, double y)
    {
        if (primaryChild != null && secondaryChild != null)
        {
            return primaryChild.ToGeographic(x, y, secondaryChild);
        }
        return new DoublePoint(primaryChild != null ? primaryChild.InverseTransform(x) : double.NaN, secondaryChild != null ? secondaryChild.InverseTransform(y) : double.NaN);
    }
}
