/*
 * Draws the ring lines and radius labels of a circular grid, clipped to the rectangular plot area.
 * Render finds the screen distances from the plot center to each side and corner and the corner
 * angles of the bounds converted with InverseTransform, then, per ring radius, works out where the
 * ring crosses each side and draws only the pieces inside the area with DrawArc. Pass 0 draws
 * minor and then major rings when their pens are set; pass 1 draws labels along the arc's angle
 * through DrawRadiusLabel. Ring radii come from tick values extended by a constant step.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed class RenderPass : RenderableBase
{
/// <summary>
/// global:: is needed because the nested RenderContext class hides the outer type of the same name
/// inside RenderPass.
/// </summary>
public RenderPass(global::RenderContext renderContext, Document2 model) : base(renderContext, model)
{
}
public override void Render(Element3 element, int pass)
{
    // A per-call holder for the element and the computed limits, which the filters below read.
    var context = new RenderPass.RenderContext();
    context.Observer = element;
    base.Render(context.Observer, pass);
    var arc = GetModel().GetArc();
    var plot = GetModel().GetPlot();
    if (arc == null)
    {
        // A missing arc stops rendering with an exception after base.Render has already run.
        throw new System.NullReferenceException(StringTable.Lookup(1354101522));
    }
    // Bounds are applied to the arc before its angle and offset are read below.
    arc.ApplyBounds();
    var bounds = context.Observer.GetHost().GetPlotArea();
    var center = plot.Center();
    // Screen distances from the plot center to each side of the plot area, later compared with
    // each ring's screen radius to find where the ring crosses that side.
    var bottomDistance = Math.Abs(bounds.Bottom() - center.Y());
    bounds = context.Observer.GetHost().GetPlotArea();
    center = plot.Center();
    var topDistance = Math.Abs(bounds.Top() - center.Y());
    bounds = context.Observer.GetHost().GetPlotArea();
    center = plot.Center();
    var leftDistance = Math.Abs(bounds.Left() - center.X());
    bounds = context.Observer.GetHost().GetPlotArea();
    center = plot.Center();
    var rightDistance = Math.Abs(bounds.Right() - center.X());
    context.Observer.GetHost().GetPlotArea();
    var viewBounds = context.Observer.GetHost().GetPlotArea();
    center = plot.Center();
    var shiftX = -center.X();
    center = plot.Center();
    // Shifting the plot area by minus the center puts the center at the origin, so its edges
    // become signed offsets from the center.
    var relativeBounds = viewBounds.Offset(shiftX, -center.Y());
    // The same edges converted back to value units with InverseTransform, one by one.
    var valueBounds = new Bounds(new Point2D(context.Observer.InverseTransform(relativeBounds.Left()), context.Observer.InverseTransform(relativeBounds.Bottom())), new Point2D(context.Observer.InverseTransform(relativeBounds.Right()), context.Observer.InverseTransform(relativeBounds.Top())));
    // 57.29577951308232 is 180/π, turning the atan2 results into degrees; these are the angles
    // toward the four corners, with the bottom-left and top-left ones brought into 0 to 360 by the
    // checks below.
    var bottomRightAngle = -57.29577951308232 * Math.Atan2(valueBounds.Bottom(), valueBounds.Right());
    var bottomLeftAngle = -57.29577951308232 * Math.Atan2(valueBounds.Bottom(), valueBounds.Left());
    var topLeftAngle = 360 - 57.29577951308232 * Math.Atan2(valueBounds.Top(), valueBounds.Left());
    var topRightAngle = 360 - 57.29577951308232 * Math.Atan2(valueBounds.Top(), valueBounds.Right());
    if (bottomLeftAngle < 0)
    {
        bottomLeftAngle += 360;
    }
    if (topLeftAngle > 360)
    {
        topLeftAngle -= 360;
    }
    // compute distance from center of ellipse to each of the four corners
    var bottomRightRadius = Math.Sqrt(Math.Pow(relativeBounds.Bottom(), 2) + Math.Pow(relativeBounds.Right(), 2));
    var bottomLeftRadius = Math.Sqrt(Math.Pow(relativeBounds.Bottom(), 2) + Math.Pow(relativeBounds.Left(), 2));
    var topLeftRadius = Math.Sqrt(Math.Pow(relativeBounds.Top(), 2) + Math.Pow(relativeBounds.Left(), 2));
    var topRightRadius = Math.Sqrt(Math.Pow(relativeBounds.Top(), 2) + Math.Pow(relativeBounds.Right(), 2));
    // The largest corner distance in value units: a ring beyond it cannot reach into the plot
    // area, so it bounds both ring lists.
    context.MaxRadius = new double[] { context.Observer.InverseTransform(bottomRightRadius), context.Observer.InverseTransform(bottomLeftRadius), context.Observer.InverseTransform(topLeftRadius), context.Observer.InverseTransform(topRightRadius) }.Max();
    var majorRadii = new System.Collections.Generic.List<double>();
    majorRadii.AddRange(GetMajorTickValues());
    this.ExtendToLimit(ref majorRadii, context.MaxRadius);
    var minorRadii = new System.Collections.Generic.List<double>();
    minorRadii.AddRange(GetMinorTickValues());
    this.ExtendToLimit(ref minorRadii, context.MaxRadius);
    var labelRadii = new System.Collections.Generic.List<double>();
    // Labels sit along the arc's angle, so their radii are extended only as far as the plot edge
    // in that direction, not to the farthest corner.
    var labelAngle = (360 + arc.GetAngle()) % 360;
    var labelLimit = this.DistanceToEdge(labelAngle, valueBounds);
    labelRadii.AddRange(GetMajorTickValues());
    this.ExtendToLimit(ref labelRadii, labelLimit);
    // VisibleAngles holds radii: the major ring values up to and including MaxRadius.
    context.VisibleAngles = majorRadii.Where(value => value <= context.MaxRadius).ToArray();
    // Ring lines are drawn only in pass 0 and only with a pen set; minor rings come first, so
    // major rings are drawn after them.
    if (pass == 0 && GetMinorPen() != null)
    {
        var minorConfig = GetMinorPen();
        foreach (var radius in minorRadii.Where(value => value <= context.MaxRadius).ToArray())
        {
            var screenRadius = context.Observer.Transform(radius);
            // These defaults hold when the ring does not reach a side: its piece in each quadrant
            // then runs to the axis angle 0, 90, 180, 270 or 360 at that side.
            var rightStart = 0.0;
            var bottomStart = 90.0;
            var bottomEnd = 90.0;
            var leftStart = 180.0;
            var leftEnd = 180.0;
            var topStart = 270.0;
            var topEnd = 270.0;
            var rightEnd = 360.0;
            // should the rectangle edges be fully included, or should they be partially excluded based on ellipse size,
            // compare each edge to ellipse of radius screenRadius
            var rightRatio = rightDistance / screenRadius;
            var bottomRatio = bottomDistance / screenRadius;
            var leftRatio = leftDistance / screenRadius;
            var topRatio = topDistance / screenRadius;
            // The ring reaches a side only when its radius exceeds the distance to it, which also
            // keeps the ratio below 1 for Acos; distance 50 and radius 100 give Acos(0.5) = 60
            // degrees, so around the right side the ring is drawn from 60 to 300 only.
            if (screenRadius > rightDistance)
            {
                rightEnd = 360 - 57.29577951308232 * Math.Acos(rightRatio);
                rightStart = 57.29577951308232 * Math.Acos(rightRatio);
            }
            // Bottom and top use Asin because their axis angles are 90 and 270: ratio 0.5 puts the
            // bottom crossings at 30 and 150.
            if (screenRadius > bottomDistance)
            {
                bottomStart = 57.29577951308232 * Math.Asin(bottomRatio);
                bottomEnd = 180 - 57.29577951308232 * Math.Asin(bottomRatio);
            }
            if (screenRadius > leftDistance)
            {
                leftStart = 180 - 57.29577951308232 * Math.Acos(leftRatio);
                leftEnd = 180 + 57.29577951308232 * Math.Acos(leftRatio);
            }
            if (screenRadius > topDistance)
            {
                topStart = 180 + 57.29577951308232 * Math.Asin(topRatio);
                topEnd = 360 - 57.29577951308232 * Math.Asin(topRatio);
            }
            // A quadrant is drawn only when the ring does not pass beyond its corner, as two arcs
            // split at the corner angle, side crossing to corner and corner to the next crossing,
            // each skipped when empty or reversed; every angle is shifted by the arc's offset.
            if (screenRadius <= bottomRightRadius)
            {
                if (rightStart < bottomRightAngle)
                {
                    this.DrawArc(context.Observer, arc, radius, minorConfig, rightStart + arc.GetOffset(), bottomRightAngle + arc.GetOffset());
                }
                if (bottomRightAngle < bottomStart)
                {
                    this.DrawArc(context.Observer, arc, radius, minorConfig, bottomRightAngle + arc.GetOffset(), bottomStart + arc.GetOffset());
                }
            }
            if (screenRadius <= bottomLeftRadius)
            {
                if (bottomEnd < bottomLeftAngle)
                {
                    this.DrawArc(context.Observer, arc, radius, minorConfig, bottomEnd + arc.GetOffset(), bottomLeftAngle + arc.GetOffset());
                }
                if (bottomLeftAngle < leftStart)
                {
                    this.DrawArc(context.Observer, arc, radius, minorConfig, bottomLeftAngle + arc.GetOffset(), leftStart + arc.GetOffset());
                }
            }
            if (screenRadius <= topLeftRadius)
            {
                if (leftEnd < topLeftAngle)
                {
                    this.DrawArc(context.Observer, arc, radius, minorConfig, leftEnd + arc.GetOffset(), topLeftAngle + arc.GetOffset());
                }
                if (topLeftAngle < topStart)
                {
                    this.DrawArc(context.Observer, arc, radius, minorConfig, topLeftAngle + arc.GetOffset(), topStart + arc.GetOffset());
                }
            }
            if (screenRadius <= topRightRadius)
            {
                if (topEnd < topRightAngle)
                {
                    this.DrawArc(context.Observer, arc, radius, minorConfig, topEnd + arc.GetOffset(), topRightAngle + arc.GetOffset());
                }
                if (topRightAngle < rightEnd)
                {
                    this.DrawArc(context.Observer, arc, radius, minorConfig, topRightAngle + arc.GetOffset(), rightEnd + arc.GetOffset());
                }
            }
        }
    }
    // Same clipping as for minor rings, applied to the major radii within MaxRadius.
    if (pass == 0 && GetMajorPen() != null)
    {
        var majorConfig = GetMajorPen();
        foreach (var radius in context.VisibleAngles)
        {
            var screenRadius = context.Observer.Transform(radius);
            var rightStart = 0.0;
            var bottomStart = 90.0;
            var bottomEnd = 90.0;
            var leftStart = 180.0;
            var leftEnd = 180.0;
            var topStart = 270.0;
            var topEnd = 270.0;
            var rightEnd = 360.0;
            // should the rectangle edges be fully included, or should they be partially excluded based on ellipse size,
            // compare each edge to ellipse of radius screenRadius
            var rightRatio = rightDistance / screenRadius;
            var bottomRatio = bottomDistance / screenRadius;
            var leftRatio = leftDistance / screenRadius;
            var topRatio = topDistance / screenRadius;
            if (screenRadius > rightDistance)
            {
                rightEnd = 360 - 57.29577951308232 * Math.Acos(rightRatio);
                rightStart = 57.29577951308232 * Math.Acos(rightRatio);
            }
            if (screenRadius > bottomDistance)
            {
                bottomStart = 57.29577951308232 * Math.Asin(bottomRatio);
                bottomEnd = 180 - 57.29577951308232 * Math.Asin(bottomRatio);
            }
            if (screenRadius > leftDistance)
            {
                leftStart = 180 - 57.29577951308232 * Math.Acos(leftRatio);
                leftEnd = 180 + 57.29577951308232 * Math.Acos(leftRatio);
            }
            if (screenRadius > topDistance)
            {
                topStart = 180 + 57.29577951308232 * Math.Asin(topRatio);
                topEnd = 360 - 57.29577951308232 * Math.Asin(topRatio);
            }
            if (screenRadius <= bottomRightRadius)
            {
                if (rightStart < bottomRightAngle)
                {
                    this.DrawArc(context.Observer, arc, radius, majorConfig, rightStart + arc.GetOffset(), bottomRightAngle + arc.GetOffset());
                }
                if (bottomRightAngle < bottomStart)
                {
                    this.DrawArc(context.Observer, arc, radius, majorConfig, bottomRightAngle + arc.GetOffset(), bottomStart + arc.GetOffset());
                }
            }
            if (screenRadius <= bottomLeftRadius)
            {
                if (bottomEnd < bottomLeftAngle)
                {
                    this.DrawArc(context.Observer, arc, radius, majorConfig, bottomEnd + arc.GetOffset(), bottomLeftAngle + arc.GetOffset());
                }
                if (bottomLeftAngle < leftStart)
                {
                    this.DrawArc(context.Observer, arc, radius, majorConfig, bottomLeftAngle + arc.GetOffset(), leftStart + arc.GetOffset());
                }
            }
            if (screenRadius <= topLeftRadius)
            {
                if (leftEnd < topLeftAngle)
                {
                    this.DrawArc(context.Observer, arc, radius, majorConfig, leftEnd + arc.GetOffset(), topLeftAngle + arc.GetOffset());
                }
                if (topLeftAngle < topStart)
                {
                    this.DrawArc(context.Observer, arc, radius, majorConfig, topLeftAngle + arc.GetOffset(), topStart + arc.GetOffset());
                }
            }
            if (screenRadius <= topRightRadius)
            {
                if (topEnd < topRightAngle)
                {
                    this.DrawArc(context.Observer, arc, radius, majorConfig, topEnd + arc.GetOffset(), topRightAngle + arc.GetOffset());
                }
                if (topRightAngle < rightEnd)
                {
                    this.DrawArc(context.Observer, arc, radius, majorConfig, topRightAngle + arc.GetOffset(), rightEnd + arc.GetOffset());
                }
            }
        }
    }
    // Labels are drawn only in pass 1; any pass other than 0 and 1 draws nothing beyond
    // base.Render.
    if (pass != 1)
    {
        return;
    }
    // labelRadii is not filtered by MaxRadius; its limit came from the label direction alone.
    foreach (var gridLine in labelRadii)
    {
        this.DrawRadiusLabel(context.Observer, gridLine, arc);
    }
}
/// <summary>
/// Combines the two edges of the quadrant holding the angle as sqrt((sin·edgeY)² + (cos·edgeX)²): 0
/// gives |Right| and 90 gives |Bottom|. -30 is first turned into 330, and boundary angles go to the
/// lower quadrant, so 270 uses top and left, 180 bottom and left.
/// </summary>
private double DistanceToEdge(double angle, Bounds bounds)
{
    angle = angle % 360;
    if (angle < 0)
    {
        angle += 360;
    }
    var distance = 0.0;
    var horizontal = 0.0;
    if (angle > 270.0)
    {
        var vertical = -Math.Sin(0.017453292519943295 * angle) * bounds.Top();
        horizontal = Math.Cos(0.017453292519943295 * angle) * bounds.Right();
        distance = Math.Sqrt(vertical * vertical + horizontal * horizontal);
    }
    else if (angle > 180.0)
    {
        var vertical = -Math.Sin(0.017453292519943295 * angle) * bounds.Top();
        horizontal = -Math.Cos(0.017453292519943295 * angle) * bounds.Left();
        distance = Math.Sqrt(vertical * vertical + horizontal * horizontal);
    }
    else if (angle > 90.0)
    {
        var vertical = Math.Sin(0.017453292519943295 * angle) * bounds.Bottom();
        horizontal = -Math.Cos(0.017453292519943295 * angle) * bounds.Left();
        distance = Math.Sqrt(vertical * vertical + horizontal * horizontal);
    }
    else
    {
        var vertical = Math.Sin(0.017453292519943295 * angle) * bounds.Bottom();
        horizontal = Math.Cos(0.017453292519943295 * angle) * bounds.Right();
        distance = Math.Sqrt(vertical * vertical + horizontal * horizontal);
    }
    return distance;
}
/// <summary>
/// The step is the gap between the last two values, so the list needs at least two. Values are
/// added until one reaches limit, then the last is removed: [0, 10, 20] with limit 45 becomes [0,
/// 10, 20, 30, 40]. If the list already reaches limit, only its last value goes: limit 15 leaves
/// [0, 10].
/// </summary>
private void ExtendToLimit(ref System.Collections.Generic.List<double> values, double limit)
{
    var step = values[values.Count - 1] - values[values.Count - 2];
    while (values.Last() < limit)
    {
        values.Add(values.Last() + step);
    }
    values.Remove(values.Last());
}
/// <summary>
/// Screen direction of the axis in radians, from the screen points of values 0 and 1 along the axis
/// angle.
/// </summary>
private static double GetAxisDirection(Element3 element, Element3 axis)
{
    var start = element.ToScreen(0.0, axis.GetAngle(), axis);
    var end = element.ToScreen(1.0, axis.GetAngle(), axis);
    return Math.Atan2(end.y - start.y, end.x - start.x);
}
/// <summary>
/// Splits directions at ±π/4 and ±3π/4: from -π/4 to π/4 gives Center/Top, below -π/4 Right/Center,
/// above π/4 Left/Center, and beyond ±3π/4 Center/Bottom.
/// </summary>
private static void GetLabelAlignment(double direction, out HorizontalAlign horizontal, out VerticalAlign vertical)
{
    if (direction <= 2.356194490192345 && direction >= -2.356194490192345)
    {
        if (direction < -0.7853981633974483)
        {
            horizontal = HorizontalAlign.Right;
            vertical = VerticalAlign.Center;
            return;
        }
        if (direction > 0.7853981633974483)
        {
            horizontal = HorizontalAlign.Left;
            vertical = VerticalAlign.Center;
            return;
        }
        horizontal = HorizontalAlign.Center;
        vertical = VerticalAlign.Top;
        return;
    }
    horizontal = HorizontalAlign.Center;
    vertical = VerticalAlign.Bottom;
}
/// <summary>
/// Draws one ring piece as a polyline of ToScreen points; callers pass startAngle below endAngle,
/// since the step is the absolute span added to the start.
/// </summary>
private void DrawArc(Element3 element, ArcMetrics arc, double radius, SourceConfig config, double startAngle, double endAngle)
{
    // Half a point per degree of span: 90 degrees gives 45 points, later clamped to between 2 and
    // 180.
    var pointCount = (int)(180.0 * Math.Abs(endAngle - startAngle) / 360.0);
    // When the arc's scale is π or its maximum is 2π, the degree angles are turned into radians
    // before stepping, and the count comes from the span divided by 2π, still clamped to 2..180.
    if (arc.Scale() == 3.1415926535897931 || arc.GetActualMaximum() == 6.2831853071795862)
    {
        pointCount = (int)(180.0 * Math.Abs(endAngle - startAngle) / 6.2831853071795862);
        startAngle *= 0.017453292519943295;
        endAngle *= 0.017453292519943295;
    }
    pointCount = Math.Max(pointCount, 2);
    pointCount = Math.Min(pointCount, 180);
    var step = Math.Abs(endAngle - startAngle) / (pointCount - 1);
    var points = new System.Collections.Generic.List<Point2D>();
    for (var num = 0; num < pointCount; ++num)
    {
        var angle = startAngle + num * step;
        var point = element.ToScreen(radius, angle, arc);
        points.Add(point);
    }
    GetRenderContext().DrawPoints(points, config.Source(), config.Scale(), config.ResolveSamples(), Alignment3.AUTO, false);
}
/// <summary>
/// Places the label at the radius along the axis angle, moved by the label offset at right angles
/// to the axis direction: for direction 0 the shift is (0, -offset).
/// </summary>
private void DrawRadiusLabel(Element3 element, double radius, Element3 axis)
{
    var direction = RenderPass.GetAxisDirection(element, axis);
    var offsetX = element.GetLabelOffset() * Math.Sin(direction);
    var offsetY = -element.GetLabelOffset() * Math.Cos(direction);
    RenderPass.GetLabelAlignment(direction, out var horizontal, out var vertical);
    var position = element.ToScreen(radius, axis.GetAngle(), axis);
    position = new Point2D(position.X() + offsetX, position.Y() + offsetY);
    var text = element.Format(radius);
    // Through LabelRenderer.DrawText, formatted text holding its markup is laid out in parts; the
    // element's style, format, numeric value, width and angle fill the color, font name, font
    // size, spacing and rotation parameters.
    LabelRenderer.DrawText(GetRenderContext(), position, text, element.CreateStyle(), element.ResolveFormat(), element.ResolveNumericValue(), element.GetWidth(), element.GetAngle(), horizontal, vertical, default);
}
/// <summary>
/// Per-call state: the element being drawn, the largest visible radius in value units, and the
/// major radii kept for drawing.
/// </summary>
private sealed class RenderContext
{
    public Element3 Observer;
    public double MaxRadius;
    public double[] VisibleAngles;
}
}
