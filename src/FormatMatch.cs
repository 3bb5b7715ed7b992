/// <summary>
/// Holds an origin host, a destination point, an optional payload and a magnitude, all set once by
/// the constructor. The setters are private and only the constructor calls them, so callers can
/// only read the values. Payload defaults to null and magnitude to 0.
/// </summary>
internal sealed class FormatMatch
{
    private double magnitude;
    private object payload;
    private EventHostBase origin;
    private Point2D destination;

    public FormatMatch(EventHostBase origin, Point2D destination, object payload = null, double magnitude = default)
    {
        Origin(origin);
        Destination(destination);
        Payload(payload);
        Magnitude(magnitude);
    }

    public double Magnitude() => magnitude;

    private void Magnitude(double value) => magnitude = value;

    public object Payload() => payload;

    private void Payload(object value) => payload = value;

    public EventHostBase Origin() => origin;

    private void Origin(EventHostBase value) => origin = value;

    public Point2D Destination() => destination;

    private void Destination(Point2D value) => destination = value;
}
