/*
 * Draws the grid lines and tick labels of a radial axis against an angular axis taken from the
 * model. Render is called once per pass: pass 0 strokes extra, minor and major grid lines in that
 * order, each as a full circle or a sampled arc depending on the angular sweep and the pen, and
 * pass 1 places a label at each major tick. DrawContext holds the axis and the filtered major
 * values so its methods can serve as LINQ predicates, and the minor filter reads those major
 * values, so they must be set first.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed class AngularPlotter : RenderableBase
{
    public AngularPlotter(RenderContext renderContext, Document2 model) : base(renderContext, model)
    {
    }

    /// <summary>
    /// Each pass calls base.Render first and then fills context.Angles. The major set is needed in
    /// pass 0 to drop minor ticks that coincide with majors, and in pass 1 for the labels.
    /// </summary>
    public override void Render(Element3 axis, int pass)
    {
        DrawContext context = new DrawContext();
        context.Shape = axis;
        base.Render(context.Shape, pass);

        ArcMetrics angleAxis = GetModel().GetArc();
        if (angleAxis == null)
        {
            // A missing angular axis stops rendering with an exception before any grid line or
            // label is drawn.
            throw new NullReferenceException(StringTable.Lookup(1354101522));
        }

        angleAxis.ApplyBounds();

        context.Angles = GetMajorTickValues().Where(context.IsMajorTickDrawn).ToArray();

        if (pass == 0 && GetExtraPen() != null)
        {
            // Extra grid lines come from the axis itself rather than from the tick generator, and
            // they are not range-filtered.
            double[] values = context.Shape.GetExtraGridlines();
            if (values != null)
            {
                for (int i = 0; i < values.Length; i++)
                {
                    DrawGridLine(context.Shape, angleAxis, values[i], GetExtraPen());
                }
            }
        }

        if (pass == 0 && GetMinorPen() != null)
        {
            // Minor values equal to a major value are dropped, so no line is drawn twice. The
            // minimum itself passes this filter even though the major filter excludes it.
            foreach (double value in GetMinorTickValues().Where(context.IsMinorTickDrawn).ToArray())
            {
                DrawGridLine(context.Shape, angleAxis, value, GetMinorPen());
            }
        }

        if (pass == 0 && GetMajorPen() != null)
        {
            foreach (double value in context.Angles)
            {
                DrawGridLine(context.Shape, angleAxis, value, GetMajorPen());
            }
        }

        if (pass == 1)
        {
            foreach (double value in context.Angles)
            {
                DrawTickLabel(context.Shape, value, angleAxis);
            }
        }
    }

    private static double GetActualAngle(Element3 axis, Element3 angleAxis)
    {
        // Maps values 0 and 1 on the axis to screen at the angular axis's angle and takes the
        // direction of that segment with Atan2, in radians from -π to π. A segment pointing
        // straight right gives 0.
        Point2D start = axis.ToScreen(0d, angleAxis.GetAngle(), angleAxis);
        Point2D end = axis.ToScreen(1d, angleAxis.GetAngle(), angleAxis);
        return Math.Atan2(end.y - start.y, end.x - start.x);
    }

    private static void GetTickTextAlignment(double angle, out HorizontalAlign horizontalAlignment, out VerticalAlign verticalAlignment)
    {
        // The bands split at ±π/4 and ±3π/4. Beyond 3π/4 either way gives Center/Top, between
        // -3π/4 and -π/4 gives Right/Middle, between π/4 and 3π/4 gives Left/Middle, and within
        // ±π/4 gives Center/Bottom. Exact boundaries fall to the inner band, so exactly π/4 gives
        // Center/Bottom and exactly 3π/4 gives Left/Middle.
        if (angle > 2.356194490192345 || angle < -2.356194490192345)
        {
            horizontalAlignment = HorizontalAlign.Center;
            verticalAlignment = VerticalAlign.Top;
            return;
        }

        if (angle < -0.7853981633974483)
        {
            horizontalAlignment = HorizontalAlign.Right;
            verticalAlignment = VerticalAlign.Middle;
            return;
        }

        if (angle > 0.7853981633974483)
        {
            horizontalAlignment = HorizontalAlign.Left;
            verticalAlignment = VerticalAlign.Middle;
            return;
        }

        horizontalAlignment = HorizontalAlign.Center;
        verticalAlignment = VerticalAlign.Bottom;
    }

    private void DrawGridLine(Element3 axis, ArcMetrics angleAxis, double value, SourceConfig pen)
    {
        // A sweep within 1e-6 of 360, with no samples from the pen, is drawn as one closed circle.
        // A partial sweep, or a pen that returns samples, goes through the point-by-point arc.
        if (Math.Abs(Math.Abs(angleAxis.GetEndAngle() - angleAxis.GetStartAngle()) - 360d) < 1e-06 && pen.ResolveSamples() == null)
        {
            DrawCircle(axis, angleAxis, value, pen);
            return;
        }

        DrawArc(axis, angleAxis, value, pen);
    }

    private void DrawCircle(Element3 axis, Element3 angleAxis, double value, SourceConfig pen)
    {
        double angle = angleAxis.GetOffset();
        // The circle's center is the screen point of the axis minimum.
        Point2D center = axis.ToScreen(axis.GetActualMinimum(), angle, angleAxis);
        double x = axis.ToScreen(value, angle, angleAxis).X();
        // The radius is the horizontal distance from the point at the axis minimum to the point at value,
        // both taken at the angle axis offset.
        double radius = x - center.X();
        double diameter = radius * 2d;
        // Because x is center.X plus radius, left works out to center.X minus radius. With
        // center.X 100 and x 150, radius is 50, diameter is 100 and left is 50, giving a square of
        // side 100 centered on the center point.
        double left = x - diameter;
        double top = center.Y() - radius;
        // The fill is transparent, so only the pen's outline shows.
        GetRenderContext().DrawShape(new Bounds(left, top, diameter, diameter), NamedColors.Transparent, pen.Source(), pen.Scale());
    }

    private void DrawArc(Element3 axis, ArcMetrics angleAxis, double value, SourceConfig pen)
    {
        double minimum = angleAxis.GetActualMinimum();
        double maximum = angleAxis.GetActualMaximum();
        // The sample count scales with the sweep and is truncated toward zero: 90 points for a
        // sweep of 360, 45 for 180.
        int pointCount = (int)(90d * Math.Abs(angleAxis.GetEndAngle() - angleAxis.GetStartAngle()) / 360d);
        // Dividing by pointCount - 1 puts the first point on the minimum and the last on the
        // maximum. With 90 points there are 89 intervals.
        double step = (maximum - minimum) / (pointCount - 1);

        List<Point2D> points = new List<Point2D>();
        for (int i = 0; i < pointCount; i++)
        {
            double angle = minimum + i * step;
            points.Add(axis.ToScreen(value, angle, angleAxis));
        }

        // The pen's samples are passed through to the polyline call.
        GetRenderContext().DrawPoints(points, pen.Source(), pen.Scale(), pen.ResolveSamples(), default(Alignment3), false);
    }

    private void DrawTickLabel(Element3 axis, double value, Element3 angleAxis)
    {
        // The label side depends on the on-screen direction of the radial axis, not on the tick
        // value.
        double angle = GetActualAngle(axis, angleAxis);
        // Offsets the label perpendicular to the axis by the label offset. At angle 0, dx is 0 and dy is
        // minus the offset.
        double dx = axis.GetLabelOffset() * Math.Sin(angle);
        double dy = -axis.GetLabelOffset() * Math.Cos(angle);

        HorizontalAlign horizontalAlignment;
        VerticalAlign verticalAlignment;
        GetTickTextAlignment(angle, out horizontalAlignment, out verticalAlignment);

        // Each label starts at the tick's screen point at the angular axis's angle and is then
        // shifted by dx and dy.
        Point2D position = axis.ToScreen(value, angleAxis.GetAngle(), angleAxis);
        position = new Point2D(position.X() + dx, position.Y() + dy);

        string text = axis.Format(value);
        LabelRenderer.DrawText(GetRenderContext(), position, text, axis.CreateStyle(), axis.ResolveFormat(), axis.ResolveNumericValue(), axis.GetWidth(), axis.GetAngle(), horizontalAlignment, verticalAlignment, null);
    }

    private sealed partial class DrawContext
    {
        /// <summary>
        /// Shape is the radial axis. Angles must be assigned before IsMinorTickDrawn runs, because
        /// that method reads the major values.
        /// </summary>
        public Element3 Shape;
        public double[] Angles;

        /// <summary>The major ticks drawn: above the minimum, up to the maximum.</summary>
        public bool IsMajorTickDrawn(double value)
        {
            return value > Shape.GetActualMinimum() && value <= Shape.GetActualMaximum();
        }

        /// <summary>The minor ticks drawn: within the range and not on a major tick.</summary>
        public bool IsMinorTickDrawn(double value)
        {
            // Contains compares doubles exactly, so a minor value that differs from a major one by
            // rounding is still drawn.
            return value >= Shape.GetActualMinimum() && value <= Shape.GetActualMaximum() && !Angles.Contains(value);
        }
    }
}
