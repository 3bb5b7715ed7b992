/*
 * Draws an arrow from a target point to a stop point, with an optional label, and hit-tests it.
 * Render resolves both points into fields that ResolveItemCore later reads, so hit testing
 * reflects the last render. The target comes from subtracting Entry from the stop point, or from
 * Target when Entry is zero.
 */
using System;

internal sealed class TradeSetup : SettingsBase
{
    private Point2D stopPoint;
    private Point2D targetPoint;

    public TradeSetup()
    {
        Multiplier = 10d;
        Tolerance = 3d;
        Exit = NamedColors.Blue;
        Width = 2d;
        Mode = default(Alignment);
        Profile = default(Alignment3);
    }

    public Vector2 Entry { get; set; }

    public ArgbColor Exit { get; set; }

    public DoublePoint Stop { get; set; }

    public double Multiplier { get; set; }

    public double Tolerance { get; set; }

    public Alignment3 Profile { get; set; }

    public Alignment Mode { get; set; }

    public DoublePoint Target { get; set; }

    public double Width { get; set; }

    public double Height { get; set; }

    public override void Render(RenderContext context)
    {
        base.Render(context);
        stopPoint = CreateBoundsFromRect(Stop);
        if (Entry.MagnitudeSquared() > 0d)
        {
            targetPoint = stopPoint - Entry;
        }
        else
        {
            targetPoint = CreateBoundsFromRect(Target);
        }

        Vector2 direction = stopPoint - targetPoint;
        direction.Normalize();
        Vector2 normal = new Vector2(direction.Y(), -direction.X());
        // The head scales with Width: with the defaults Multiplier 10, Tolerance 3 and Width 2,
        // the head base sits 20 units back from the stop point and each wing 6 units to its side.
        Point2D headBase = stopPoint - direction * Multiplier * Width;
        Point2D headLeft = headBase + normal * Tolerance * Width;
        Point2D headRight = headBase - normal * Tolerance * Width;
        // Height is not set in the constructor, so by default shaftEnd equals headBase and the
        // shaft ends where the head begins.
        Point2D shaftEnd = headBase + direction * Height * Width;
        Bounds clipping = ComputeUnionRect();
        double[] dashes = DashPatterns.GetDashArray(Mode);

        // The shaft and head are skipped when Width is not positive or Mode is None; the label
        // below is still drawn.
        if (Width > 0d && Mode != Alignment.None)
        {
            DrawingExtensions.DrawSimplifiedPolyline(context, clipping, new[] { targetPoint, shaftEnd }, 16d, ResolveOrDefault(Exit, -1), Width, dashes, Profile, false, null, null);
            DrawingExtensions.DrawPolylineShape(context, clipping, new[] { headRight, stopPoint, headLeft, shaftEnd }, 16d, ResolveOrDefault(Exit, -1), NamedColors.Transparent, 1d, default(Alignment), default(Alignment3), false);
        }

        if (!string.IsNullOrEmpty(GetTitle()))
        {
            HorizontalAlign horizontal = GetOwner();
            VerticalAlign vertical = GetSource();
            // Without a valid mode the label follows the arrow's direction, e.g. negative X and
            // positive Y give Left and Bottom.
            if (!GetMode().IsValid())
            {
                horizontal = direction.X() < 0d ? HorizontalAlign.Left : HorizontalAlign.Right;
                vertical = direction.Y() < 0d ? VerticalAlign.Top : VerticalAlign.Bottom;
            }

            Point2D labelPoint = ResolveWith(new Func<Point2D>(GetTargetPoint));
            DrawingExtensions.DrawLabel(context, clipping, labelPoint, GetTitle(), CreateStyle(), ResolveFormat(), ResolveNumericValue(), GetWidth(), GetWeight(), horizontal, vertical, null);
        }
    }

    protected override FormatMatch ResolveItemCore(HitTestArgs args)
    {
        // Endpoints are tested before the segment, so a point near an end reports tag 1 for the
        // target or 2 for the stop, and 0 for the line between them.
        Vector2 offset = args.Item() - targetPoint;
        if (offset.Magnitude() < args.Weight())
        {
            return new FormatMatch(this, targetPoint, null, 1d);
        }

        offset = args.Item() - stopPoint;
        if (offset.Magnitude() < args.Weight())
        {
            return new FormatMatch(this, stopPoint, null, 2d);
        }

        Point2D nearest = Geometry.ProjectOntoSegment(args.Item(), targetPoint, stopPoint);
        offset = nearest - args.Item();
        if (offset.Magnitude() < args.Weight())
        {
            return new FormatMatch(this, nearest, null, 0d);
        }

        return null;
    }

    private Point2D GetTargetPoint()
    {
        return targetPoint;
    }
}
