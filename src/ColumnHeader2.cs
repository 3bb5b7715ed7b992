/// <summary>
/// A column of a report table: its alignment, whether its cells are header cells, the width asked
/// for (NaN: automatic, negative: a star weight) and the width the layout gives it.
/// </summary>
internal sealed class ColumnHeader2
{
    private Alignment2 alignment;
    private bool isHeader;
    private double width = double.NaN;
    private double actualWidth;

    public Alignment2 GetAlignment()
    {
        return alignment;
    }

    public void SetAlignment(Alignment2 value)
    {
        alignment = value;
    }

    public bool IsHeader()
    {
        return isHeader;
    }

    public void IsHeader(bool value)
    {
        isHeader = value;
    }

    public double GetWidth()
    {
        return width;
    }

    public void SetWidth(double value)
    {
        width = value;
    }

    public double GetActualWidth()
    {
        return actualWidth;
    }

    public void SetActualWidth(double value)
    {
        actualWidth = value;
    }
}
