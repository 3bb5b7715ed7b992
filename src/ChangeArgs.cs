/// <summary>
/// A touch event on the chart, at a position in screen units.
/// </summary>
internal class ChangeArgs : ChartEventArgs
{
    private Point2D position;

    public Point2D GetPosition()
    {
        return position;
    }

    public void SetPosition(Point2D value)
    {
        position = value;
    }
}
