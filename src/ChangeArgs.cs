/// <summary>
/// A touch event on the chart, at a position in screen units, with the move and the pinch scale
/// since the last event.
/// </summary>
internal class ChangeArgs : ChartEventArgs
{
    private Point2D position;
    private Vector2 delta;
    private Vector2 scale;

    public Point2D GetPosition()
    {
        return position;
    }

    public void SetPosition(Point2D value)
    {
        position = value;
    }

    public Vector2 GetDelta()
    {
        return delta;
    }

    public void SetDelta(Vector2 value)
    {
        delta = value;
    }

    public Vector2 GetScale()
    {
        return scale;
    }

    public void SetScale(Vector2 value)
    {
        scale = value;
    }
}
