/*
 * Wraps a RenderContext and forwards its drawing calls, roughening polylines on the way.
 * DrawPoints and DrawPointGroups resample the path, push each interior point sideways by a blurred
 * pseudo-random amount and multiply the line width by Scale. Label calls replace the font with the
 * configured label value. Tension sets the sideways spread and Window the longest step between
 * resampled points. One seeded Random serves every draw, so a shape's wobble depends on how many
 * values earlier calls on the same instance consumed.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed partial class PathSmoother : ShapeRendererBase
{
    private readonly RenderContext target;
    private readonly Random random;
    private double tension;
    private double windowSize;
    private string label;
    private double scale;

    public PathSmoother(RenderContext target)
    {
        random = new Random(0); // To keep "randomness" consistent
        this.target = target;
        // The active state is copied from the target once, here; later changes on the target are
        // not followed.
        SetActive(this.target.IsActive());
        // Defaults: offsets within ±3.5, steps of at most 10 units, and doubled line width.
        SetTension(7);
        SetWindow(10);
        SetScale(2);
        SetLabel(StringTable.Lookup(1353980702));
    }

    public double GetTension()
    {
        return tension;
    }

    public void SetTension(double value)
    {
        tension = value;
    }

    public double GetWindow()
    {
        return windowSize;
    }

    public void SetWindow(double value)
    {
        windowSize = value;
    }

    public string GetLabel()
    {
        return label;
    }

    public void SetLabel(string value)
    {
        label = value;
    }

    public double GetScale()
    {
        return scale;
    }

    public void SetScale(double value)
    {
        scale = value;
    }

    public override void DrawPoints(IList<Point2D> points, ArgbColor color, double width, double[] dashes, Alignment3 alignment, bool closed)
    {
        Point2D[] smoothed = Smooth(points);
        // The width is scaled after smoothing, so width 1.5 reaches the target as 3.
        target.DrawPoints(smoothed, color, width * GetScale(), dashes, alignment, closed);
    }

    public override void DrawPointGroups(IList<Point2D> points, ArgbColor lineColor, ArgbColor fillColor, double width, double[] dashes, Alignment3 alignment, bool closed)
    {
        // The input is copied so that appending the closing point leaves the caller's list
        // untouched; an empty list throws at p[0].
        List<Point2D> p = new List<Point2D>(points);
        p.Add(p[0]);
        Point2D[] smoothed = Smooth(p);
        // The ring is already closed by the repeated first point, and Smooth pins both ends, so
        // the target is told not to close it again.
        target.DrawPointGroups(smoothed, lineColor, fillColor, width * GetScale(), dashes, alignment, false);
    }

    public override void DrawLabel(Point2D position, string text, ArgbColor color, string font, double size, double offsetX, double offsetY, HorizontalAlign horizontalAlign, VerticalAlign verticalAlign, LabelStyle? style)
    {
        // The font argument is dropped; CurrentLabel passes the value set through SetLabel in its
        // place.
        target.DrawLabel(position, text, color, CurrentLabel(font), size, offsetX, offsetY, horizontalAlign, verticalAlign, style);
    }

    public override LabelStyle MeasureText(string text, string font, double size, double maxWidth)
    {
        return target.MeasureText(text, CurrentLabel(font), size, maxWidth);
    }

    public override void Annotate(string text)
    {
        target.Annotate(text);
    }

    public override void Prepare()
    {
        target.Prepare();
    }

    public override void ApplyStyle(ImageFile image, double a, double b, double c, double d, double e, double f, double g, double h, double i, bool flag)
    {
        target.ApplyStyle(image, a, b, c, d, e, f, g, h, i, flag);
    }

    public override bool CanDraw(Bounds bounds)
    {
        return target.CanDraw(bounds);
    }

    public override void ResetClip()
    {
        target.ResetClip();
    }

    private string CurrentLabel(string font)
    {
        return GetLabel();
    }

    private Point2D[] Smooth(IEnumerable<Point2D> points)
    {
        // Trace: (0,0)→(25,0) with window 10 resamples to x = 0, 8.33, 16.67, 25. At i=1 the
        // direction is (1,0) and the sideways unit is (0,-1). A blurred height of 0.6 gives
        // 0.6×7−3.5 = 0.7, so the point moves to (8.33,-0.7).
        IList<Point2D> workingPoints = Wrap(points, GetWindow()).ToArray();
        Point2D[] newPoints = new Point2D[workingPoints.Count];
        double[] randomHeights = RandomValues(workingPoints.Count);
        randomHeights = BoxBlur(randomHeights, 5);
        double amplitude = GetTension();
        // Subtracting half the amplitude centres the offsets on zero, so they range from
        // −amplitude/2 to +amplitude/2.
        double newMax = amplitude / 2;
        for (int i = 0; i < workingPoints.Count; i++)
        {
            // Ends keep their positions so joined or closed paths still meet.
            if (i == 0 || i == workingPoints.Count - 1)
            {
                newPoints[i] = workingPoints[i];
            }
            else
            {
                // The direction spans both neighbours. If they coincide it is zero, Normalize
                // leaves it zero, and the point does not move.
                Vector2 direction = workingPoints[i + 1] - workingPoints[i - 1];
                direction.Normalize();
                // (y, −x) is the direction turned a quarter turn, so the offset is always across
                // the path, never along it.
                Vector2 offset = new Vector2(direction.Y(), -direction.X()) * (randomHeights[i] * amplitude - newMax);
                newPoints[i] = workingPoints[i] + offset;
            }
        }
        return newPoints;
    }

    /// <summary>
    /// Resamples the path so that no step is longer than the given distance, keeping every input
    /// point; long segments thus get enough points to wobble.
    /// </summary>
    private static IEnumerable<Point2D> Wrap(IEnumerable<Point2D> points, double distance)
    {
        Point2D[] input = points.ToArray();
        if (input.Length == 0)
        {
            yield break;
        }
        yield return input[0];
        for (int i = 1; i < input.Length; i++)
        {
            Vector2 segment = input[i] - input[i - 1];
            // Steps are the segment length over the distance, rounded up with a minimum of one:
            // length 25 and distance 10 give 3 points at 1/3, 2/3 and the end. A zero-length
            // segment still yields its end point once.
            int steps = Math.Max(1, (int)Math.Ceiling(segment.Magnitude() / distance));
            for (int j = 1; j <= steps; j++)
            {
                yield return input[i - 1] + segment * ((double)j / steps);
            }
        }
    }

    /// <summary>
    /// Each call draws count values from the shared generator, so output depends on earlier calls
    /// on this instance.
    /// </summary>
    private double[] RandomValues(int count)
    {
        double[] result = new double[count];
        for (int i = 0; i < count; i++)
        {
            result[i] = random.NextDouble();
        }
        return result;
    }

    private double[] BoxBlur(IList<double> original, int distance)
    {
        int len = original.Count;
        var newList = new double[len];
        // With distance 5 the half width is 2, so each result sums indices i−2 through i+2.
        var halfDistance = distance / 2;
        for (int i = 0; i < len; i++)
        {
            var start = Math.Max(0, i - halfDistance);
            var end = Math.Min(len - 1, i + halfDistance);
            for (var j = start; j <= end; j++)
            {
                newList[i] += original[j];
            }
            // The divisor stays at distance even where the window is cut at an end; for index 0
            // only three values are summed, then divided by 5.
            newList[i] /= distance;
        }
        return newList;
    }
}
