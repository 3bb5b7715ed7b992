using System;
using System.Collections.Generic;

internal sealed partial class PolylineDimension : ChartSeries2
{
    private double scale;
    private Alignment labelStyle;

    /// <summary>
    /// A NaN scale means "not set"; Write then falls back to BaselineValue.
    /// </summary>
    public PolylineDimension() : base()
    {
        double value = double.NaN;
        Scale(value);
        LabelStyle(FallbackFormat());
    }

    public double Scale()
    {
        return scale;
    }

    public void Scale(double value)
    {
        scale = value;
    }

    public Alignment LabelStyle()
    {
        return labelStyle;
    }

    public void LabelStyle(Alignment value)
    {
        labelStyle = value;
    }

    // Determines whether the provided Point is within a certain distance of the Line.
    // Returns the closest line segment or null if no line segment is near enough.
    public override HitResult FindCandidate(Point2D p, bool interpolate)
    {
        if (XAxis() == null || YAxis() == null)
        {
            return null;
        }

        HitResult result;

        // First, see if the point is within a rough range of the point path
        double maximumPointDistance = 16.0 * 16.0;

        result = GetNearestPoint(GetPoints(), p);
        // A snap to a data point happens only when interpolation is off and the point is within 16
        // pixels. Otherwise the step segments are searched.
        if (!interpolate
            && result != null
            && result.GetPosition().DistanceSquaredTo(p) < maximumPointDistance)
        {
            DoublePoint dataPoint = result.GetDataPoint();
            result.SetText(FormatHelpers.FormatTemplate(
                GetCulture(),
                GetTitle(),
                result.GetItem(),
                new object[]
                {
                    GetLabel(),
                    XAxis().Title() ?? StringTable.Lookup(1354098691),
                    XAxis().FormatValue(dataPoint.GetX()),
                    YAxis().Title() ?? StringTable.Lookup(1354099195),
                    YAxis().FormatValue(dataPoint.GetY())
                }));

            return result;
        }

        result = null;

        // Each step segment is horizontal: it starts at a point and runs at that point's y up to
        // the next point's x. The last point gives a segment of zero length.
        int count = GetPoints().Count;
        for (int i = 0; i < count; ++i)
        {
            // If we are at the last point, just use that as the next point.
            DoublePoint currentPoint = GetPoints()[i];
            DoublePoint nextPoint = GetPoints()[(i + 1 < count) ? (i + 1) : i];

            // The segment runs horizontally from the current point to the next x value.
            Point2D pointOnLine = ToScreenPoint(currentPoint.GetX(), currentPoint.GetY());
            Point2D nextPointOnLine = ToScreenPoint(nextPoint.GetX(), currentPoint.GetY());

            double xPointsDelta = nextPointOnLine.x - pointOnLine.x;
            double yPointsDelta = nextPointOnLine.y - pointOnLine.y;

            // This is the length of the projection of AP onto AB, times the length of AB.
            double distance = (p.x - pointOnLine.x) * xPointsDelta
                              + (p.y - pointOnLine.y) * yPointsDelta;

            // Magnitude squared
            double magnitude2 = xPointsDelta * xPointsDelta + yPointsDelta * yPointsDelta;
            // A segment shorter than 2 pixels, whose squared length is below 4, is treated as its
            // start point; delta becomes 0. This also keeps the division away from zero.
            if (magnitude2 < 4.0)
            {
                // The segment is too short to project onto; use its start point.
                distance = 0.0;
                magnitude2 = 1.0;
            }

            if (!(Math.Abs(magnitude2) < double.Epsilon))
            {
                double delta = distance / magnitude2;

                // The projection lies on the segment when 0 <= delta <= 1.
                if (!(delta < 0.0) && !(delta > 1.0))
                {
                    double xIntersection = pointOnLine.x + delta * xPointsDelta;
                    double yIntersection = pointOnLine.y + delta * yPointsDelta;

                    // Now that we have that intersection, get the distance between them.
                    double xDelta = p.x - xIntersection;
                    double yDelta = p.y - yIntersection;
                    double testDistance = (xDelta * xDelta) + (yDelta * yDelta);

                    // Test to see if it is the shortest of all the lines.
                    if (testDistance < maximumPointDistance)
                    {
                        // The data x is interpolated along the step, while y stays at the current
                        // point's value. Example: going from x 2 to 4 at delta 0.5 gives x 3.
                        double itemX = currentPoint.GetX() + delta * (nextPoint.GetX() - currentPoint.GetX());
                        double itemY = currentPoint.GetY();
                        object item = GetItem(i);

                        HitResult hit = new HitResult();
                        hit.SetSeries(this);
                        hit.SetDataPoint(new DoublePoint(itemX, itemY));
                        hit.SetPosition(new Point2D(xIntersection, yIntersection));
                        hit.SetItem(item);
                        hit.SetIndex(i);
                        hit.SetText(FormatHelpers.FormatTemplate(
                            GetCulture(),
                            GetTitle(),
                            item,
                            new object[]
                            {
                                GetLabel(),
                                XAxis().Title() ?? StringTable.Lookup(1354098691),
                                XAxis().FormatValue(itemX),
                                YAxis().Title() ?? StringTable.Lookup(1354099195),
                                YAxis().FormatValue(itemY)
                            }));

                        result = hit;

                        // We can no longer return here in case a shorter distance is found later.
                        maximumPointDistance = testDistance;
                    }
                }
            }
        }

        return result;
    }

    public override void Write(RenderContext dc)
    {
        DrawContext context = new DrawContext();
        context.owner = this;
        context.target = dc;

        // Check for no points or no data.
        if (GetPoints() == null || GetPoints().Count == 0)
        {
            return;
        }

        ValidateAxes();

        context.line = CreateSegment();
        context.dimensionOffsets = ResolveDashPattern();
        context.dimensionTicks = DashPatterns.GetDashArray(LabelStyle());
        context.labelStyle = ResolveDefaultFormat();
        context.scale = double.IsNaN(Scale()) ? BaselineValue() : Scale();
        context.brush = ResolveOrDefault(ResolveLineStyle(), -1);

        Action<IList<Point2D>, IList<Point2D>> drawLineSegment = context.DrawSegment;

        // Variable used to remember previous point
        List<Point2D> allPoints = new List<Point2D>();
        List<Point2D> loftedPoints = new List<Point2D>();
        double prevValue = double.NaN;
        Point2D point;

        foreach (DoublePoint coordinate in GetPoints())
        {
            // An invalid point breaks the line: the run so far is drawn and a new run starts, with
            // no step across the gap.
            if (!IsValidPoint(coordinate))
            {
                // Draw the complete line thusfar.
                drawLineSegment(allPoints, loftedPoints);

                // Reset the list.
                allPoints.Clear();
                loftedPoints.Clear();
                prevValue = double.NaN;
            }
            else
            {
                point = ToScreenPoint(coordinate);

                // Link this point with the previous value by a horizontal step.
                if (!double.IsNaN(prevValue))
                {
                    // An extra corner at the new x and the previous y turns the line into a step.
                    // Example: (1,5) followed by (3,8) adds (3,5) between them. loftedPoints keeps
                    // only the real points.
                    allPoints.Add(ToScreenPoint(new DoublePoint(coordinate.GetX(), prevValue)));
                }

                allPoints.Add(point);
                loftedPoints.Add(point);
                prevValue = coordinate.GetY();
            }
        }

        // Draw the last line.
        drawLineSegment(allPoints, loftedPoints);

        if (LabelTemplate() != null)
        {
            DrawPointLabels(context.target, context.line);
        }
    }

    private sealed partial class DrawContext
    {
        public PolylineDimension owner;
        public Alignment labelStyle;
        public double scale;
        public RenderContext target;
        public Bounds line;
        public ArgbColor brush;
        public double[] dimensionOffsets;
        public double[] dimensionTicks;

        /// <summary>
        /// Draws one run of the stairs and its markers. When the risers differ from the treads in
        /// thickness or line style, treads and risers are drawn as separate segment lists.
        /// </summary>
        public void DrawSegment(IList<Point2D> linePoints, IList<Point2D> markerPoints)
        {
            if (owner.BaselineValue() > 0d && labelStyle != Alignment.None)
            {
                if (!scale.Equals(owner.BaselineValue()) || owner.LabelStyle() != owner.FallbackFormat())
                {
                    List<Point2D> treads = new List<Point2D>();
                    List<Point2D> risers = new List<Point2D>();
                    for (int i = 0; i + 2 < linePoints.Count; i += 2)
                    {
                        treads.Add(linePoints[i]);
                        treads.Add(linePoints[i + 1]);
                        risers.Add(linePoints[i + 1]);
                        risers.Add(linePoints[i + 2]);
                    }
                    DrawingExtensions.DrawFilteredSegments(target, line, treads, brush, owner.BaselineValue(), dimensionOffsets, owner.LabelAlignment(), false);
                    DrawingExtensions.DrawFilteredSegments(target, line, risers, brush, scale, dimensionTicks, owner.LabelAlignment(), false);
                }
                else
                {
                    DrawingExtensions.DrawSimplifiedPolyline(target, line, linePoints, 0d, brush, owner.BaselineValue(), dimensionOffsets, owner.LabelAlignment(), false, null, null);
                }
            }
            if (owner.ValueLabelMode() != LabelPosition2.None)
            {
                DrawingExtensions.DrawMarkers(target, line, markerPoints, owner.ValueLabelMode(), owner.ControlPoints(), new double[] { owner.MarkerSize() }, owner.ResolveHighlightStyle(), owner.ShadowStyle(), owner.ShadowOffset(), 0, default(Point2D));
            }
        }
    }
}
