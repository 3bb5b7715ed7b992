/// <summary>
/// What a series hit test found: the series, the data point and its screen position, the item and
/// index it came from, and the tracker text.
/// </summary>
internal sealed class HitResult
{
    private ImageCodecBase series;
    private DoublePoint dataPoint;
    private Point2D position;
    private object item;
    private double index;
    private string text;
    private Document2 model;

    public ImageCodecBase GetSeries()
    {
        return series;
    }

    public void SetSeries(ImageCodecBase value)
    {
        series = value;
    }

    public DoublePoint GetDataPoint()
    {
        return dataPoint;
    }

    public void SetDataPoint(DoublePoint value)
    {
        dataPoint = value;
    }

    public Point2D GetPosition()
    {
        return position;
    }

    public void SetPosition(Point2D value)
    {
        position = value;
    }

    public object GetItem()
    {
        return item;
    }

    public void SetItem(object value)
    {
        item = value;
    }

    /// <summary>The index of the item; fractional for a point interpolated between two items.</summary>
    public double GetIndex()
    {
        return index;
    }

    public void SetIndex(double value)
    {
        index = value;
    }

    public string GetText()
    {
        return text;
    }

    public void SetText(string value)
    {
        text = value;
    }

    /// <summary>The model the hit was found in.</summary>
    public Document2 GetModel()
    {
        return model;
    }

    public void SetModel(Document2 value)
    {
        model = value;
    }
}
