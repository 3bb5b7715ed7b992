/*
 * A bar-style series that draws an error bar on each point and widens its value axis to cover
 * those bars. Close works out the axis limits in one of two ways. With auto range it stacks
 * per-name sums into the spline model's forward and backward totals. Otherwise it takes each
 * point's value plus or minus its amount. It then applies the limits to X or Y, depending on
 * orientation. DrawConnector draws a line from value minus amount to value plus amount, with
 * optional caps.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed class RangeBandSeries : ChartSeries7
{
    public RangeBandSeries()
    {
        // Cap length is a fraction of the slot width, so 0.4 spans from 0.3 to 0.7 of the slot,
        // centred.
        ErrorWidth = 0.4;
        ErrorStrokeThickness = 1d;
        SetTitle(StringTable.Lookup(1353978533));
    }

    public double ErrorStrokeThickness { get; set; }

    public double ErrorWidth { get; set; }

    protected internal override void Close()
    {
        base.Close();

        // With no points, the axis limits are left untouched.
        if (GetPoints() == null || GetPoints().Count == 0)
        {
            return;
        }

        double minValue, maxValue;

        SplineModel model = GetSplineModel();

        // The limits start inverted so that the first Min or Max always replaces them.
        minValue = double.MaxValue;
        maxValue = double.MinValue;

        if (AutoRange())
        {
            List<string> names = GetSplineModel().GetActiveNames();
            for (int i = 0; i < names.Count; i++)
            {
                int pointIndex = 0;
                // Keeps the points whose resolved index equals the current name's position. The
                // captured counter feeds each point its ordinal in GetPoints.
                List<DataPoint2> points = GetPoints().Where(point => point.ResolveIndex(pointIndex++) == i).ToList();
                List<double> values = points.Select(point => point.GetOpacity()).Concat(new[] { 0d }).ToList();

                // A cast exception is thrown if the last point is not a Quantity.
                double positiveSum = values.Where(v => v > 0).Sum() + (points.Count > 0 ? ((Quantity)points.Last()).GetAmount() : 0d);
                // With opacities 3, -1 and 2 and a last amount of 0.5, positiveSum is 5.5 and
                // negativeSum is -1.
                double negativeSum = values.Where(v => v < 0).Sum();

                // Running totals are kept in the spline model by term position and name index, so
                // series closed earlier stack beneath this one. NaN means there is no earlier
                // total.
                int position = model.GetTermPosition(Format());
                double backward = model.GetBackward(position, i);
                if (!double.IsNaN(backward))
                {
                    negativeSum += backward;
                }

                // Stores the new total so that the next series closed at this position stacks on
                // it.
                model.SetBackward(position, i, negativeSum);

                double forward = model.GetForward(position, i);
                if (!double.IsNaN(forward))
                {
                    positiveSum += forward;
                }

                model.SetForward(position, i, positiveSum);

                // Margin is added to each stacked total before the range is widened.
                minValue = Math.Min(minValue, negativeSum + Margin());
                maxValue = Math.Max(maxValue, positiveSum + Margin());
            }
        }
        else
        {
            // Each point contributes value ± amount, and the appended 0 keeps zero in range. For
            // values 2 and 5 with amounts 1 and 0.5, the lows are 1, 4.5 and 0 and the highs are
            // 3, 5.5 and 0, giving a min of 0 and a max of 5.5.
            List<double> lowValues = GetPoints().Select(point => point.GetOpacity() - ((Quantity)point).GetAmount())
                                                .Concat(new[] { 0d }).ToList();
            List<double> highValues = GetPoints().Select(point => point.GetOpacity() + ((Quantity)point).GetAmount())
                                                 .Concat(new[] { 0d }).ToList();

            minValue = lowValues.Min();
            maxValue = highValues.Max();

            // Margin is then pulled inside the range as well.
            if (Margin() < minValue)
            {
                minValue = Margin();
            }

            if (Margin() > maxValue)
            {
                maxValue = Margin();
            }
        }

        // Horizontal charts carry values on X, and all others on Y.
        if (CreateContext().IsHorizontal())
        {
            MinX(minValue);
            MaxX(maxValue);
            return;
        }

        MinY(minValue);
        MaxY(maxValue);
    }

    protected override void DrawConnector(RenderContext rc, Bounds clippingRect, double value, double left, double width, DataPoint2 point, Bounds rect)
    {
        base.DrawConnector(rc, clippingRect, value, left, width, point, rect);

        // Points that are not a Quantity get only the base drawing.
        Quantity errorPoint = point as Quantity;
        if (errorPoint == null)
        {
            return;
        }

        // Ends of the error line
        double lowValue = value - errorPoint.GetAmount();
        double highValue = value + errorPoint.GetAmount();

        // Horizontal positions of the caps and the centre line
        double leftOffset = 0.5 - ErrorWidth / 2d;
        double rightOffset = 0.5 + ErrorWidth / 2d;
        // For a slot with left 100, width 40 and ErrorWidth 0.4, the caps run from 112 to 128
        // around a centre of 120.
        double errorLeft = left + leftOffset * width;
        double center = left + 0.5 * width;
        double errorRight = left + rightOffset * width;

        // Draws main line
        Point2D lowPoint = ToScreenPoint(center, lowValue);
        Point2D highPoint = ToScreenPoint(center, highValue);
        DrawingExtensions.DrawSimplifiedPolyline(rc, clippingRect, new List<Point2D> { lowPoint, highPoint }, 0d, FallbackBrush(), ErrorStrokeThickness, null, Alignment3.None, true, null, null);

        // Draws the caps only if they have a width
        if (ErrorWidth > 0d)
        {
            // One cap is drawn at each end of the line, using the same brush and thickness as the
            // line.
            Point2D lowLeft = ToScreenPoint(errorLeft, lowValue);
            Point2D lowRight = ToScreenPoint(errorRight, lowValue);
            DrawingExtensions.DrawSimplifiedPolyline(rc, clippingRect, new List<Point2D> { lowLeft, lowRight }, 0d, FallbackBrush(), ErrorStrokeThickness, null, Alignment3.None, true, null, null);

            Point2D highLeft = ToScreenPoint(errorLeft, highValue);
            Point2D highRight = ToScreenPoint(errorRight, highValue);
            DrawingExtensions.DrawSimplifiedPolyline(rc, clippingRect, new List<Point2D> { highLeft, highRight }, 0d, FallbackBrush(), ErrorStrokeThickness, null, Alignment3.None, true, null, null);
        }
    }
}
