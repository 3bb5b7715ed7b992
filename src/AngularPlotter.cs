using System;
using System.Collections.Generic;
using System.Linq;

internal sealed class AngularPlotter : RenderableBase
{
    /// <summary>
    /// Pass 0 draws three sets of grid lines, each only when its pen is set. Pass 1 draws tick
    /// labels. Other passes only run the base drawing.
    /// </summary>
    public override void DrawPass(Element3 axis, int pass)
    {
        DrawContext context = new DrawContext();
        context.Shape = axis;
        base.DrawPass(context.Shape, pass);

        ArcMetrics angleAxis = gul().pye();
        if (angleAxis == null)
        {
            throw new NullReferenceException(StringTable.Lookup(1354101522));
        }

        angleAxis.__n69bb434ab98fa3517e060c19();

        // Filtered once here and reused by both the grid pass and the label pass.
        context.Angles = qmp().Where(context.fdh).ToArray();

        if (pass == 0 && gum() != null)
        {
            double[] values = context.Shape.rpr();
            if (values != null)
            {
                for (int i = 0; i < values.Length; i++)
                {
                    DrawGridLine(context.Shape, angleAxis, values[i], gum());
                }
            }
        }

        if (pass == 0 && gup() != null)
        {
            foreach (double value in qmq().Where(context.fdi).ToArray())
            {
                DrawGridLine(context.Shape, angleAxis, value, gup());
            }
        }

        if (pass == 0 && gun() != null)
        {
            foreach (double value in context.Angles)
            {
                DrawGridLine(context.Shape, angleAxis, value, gun());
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

    /// <summary>
    /// Direction of the axis line from value 0 to value 1 at a fixed angle. Atan2 returns radians
    /// in (-π, π].
    /// </summary>
    private static double GetActualAngle(Element3 axis, Element3 angleAxis)
    {
        Point2D start = axis.__n1215a1add6dedaa1df8ef8d1(0d, angleAxis.mgm(), angleAxis);
        Point2D end = axis.__n1215a1add6dedaa1df8ef8d1(1d, angleAxis.mgm(), angleAxis);
        return Math.Atan2(end.y - start.y, end.x - start.x);
    }

    /// <summary>
    /// Boundaries are ±0.785 (π/4) and ±2.356 (3π/4). For example, angle 0 gives Center/Bottom, π/2
    /// gives Left/Middle and -π/2 gives Right/Middle.
    /// </summary>
    private static void GetTickTextAlignment(double angle, out HorizontalAlign horizontalAlignment, out VerticalAlign verticalAlignment)
    {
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
        // A full circle is used only when the span is 360° within 1e-06 and ResolveSamples() is
        // null; any other case is drawn as a polyline arc.
        if (Math.Abs(Math.Abs(angleAxis.GetEndAngle() - angleAxis.GetStartAngle()) - 360d) < 1e-06 && pen.ResolveSamples() == null)
        {
            DrawCircle(axis, angleAxis, value, pen);
            return;
        }

        DrawArc(axis, angleAxis, value, pen);
    }

    private void DrawCircle(Element3 axis, Element3 angleAxis, double value, SourceConfig pen)
    {
        double angle = angleAxis.mhm();
        Point2D center = axis.__n1215a1add6dedaa1df8ef8d1(axis.mgk(), angle, angleAxis);
        double x = axis.__n1215a1add6dedaa1df8ef8d1(value, angle, angleAxis).X();
        // The radius is the horizontal distance from the point at mgk() to the point at value,
        // both taken at angle mhm().
        double radius = x - center.X();
        double diameter = radius * 2d;
        double left = x - diameter;
        double top = center.Y() - radius;
        qmm().__nf7a6d411cea0ad7326fb36de(new Bounds(left, top, diameter, diameter), NamedColors.Transparent, pen.Source(), pen.Scale());
    }

    private void DrawArc(Element3 axis, ArcMetrics angleAxis, double value, SourceConfig pen)
    {
        double minimum = angleAxis.mgk();
        double maximum = angleAxis.mgj();
        // Ninety points per full turn. A 180° span gives 45 points, spaced evenly from minimum to
        // maximum inclusive.
        int pointCount = (int)(90d * Math.Abs(angleAxis.GetEndAngle() - angleAxis.GetStartAngle()) / 360d);
        double step = (maximum - minimum) / (pointCount - 1);

        List<Point2D> points = new List<Point2D>();
        for (int i = 0; i < pointCount; i++)
        {
            double angle = minimum + i * step;
            points.Add(axis.__n1215a1add6dedaa1df8ef8d1(value, angle, angleAxis));
        }

        qmm().__nf7a6d411cea0ad7326fb36de(points, pen.Source(), pen.Scale(), pen.ResolveSamples(), default(Alignment3), false);
    }

    private void DrawTickLabel(Element3 axis, double value, Element3 angleAxis)
    {
        double angle = GetActualAngle(axis, angleAxis);
        // Offsets the label perpendicular to the axis by mgn(). At angle 0, dx is 0 and dy is
        // -mgn().
        double dx = axis.mgn() * Math.Sin(angle);
        double dy = -axis.mgn() * Math.Cos(angle);

        HorizontalAlign horizontalAlignment;
        VerticalAlign verticalAlignment;
        GetTickTextAlignment(angle, out horizontalAlignment, out verticalAlignment);

        Point2D position = axis.__n1215a1add6dedaa1df8ef8d1(value, angleAxis.mgm(), angleAxis);
        position = new Point2D(position.X() + dx, position.Y() + dy);

        string text = axis.rqa(value);
        LabelRenderer.DrawText(qmm(), position, text, axis.qsp(), axis.ioc(), axis.qsq(), axis.iod(), axis.mgm(), horizontalAlignment, verticalAlignment, null);
    }

    private sealed partial class DrawContext
    {
        public Element3 Shape;
        public double[] Angles;
    }
}
