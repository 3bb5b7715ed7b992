/*
 * Draws a marker bubble and, when a title is set, a label shifted away from it; it reports a hit
 * when a point lies within Threshold of the bubble's top-left corner. Render stores that corner,
 * so hit testing uses the position from the most recent render.
 */
using System;

internal sealed class SteeringModel : ViewElement
{
    /// <summary>
    /// Default until the first Render; after that it holds the corner from the latest render.
    /// </summary>
    Point2D bubbleTopLeft;
    double width;
    double height;
    double threshold;
    double margin;
    LabelPosition2 alignment;
    Point2D[] anchors;

    /// <summary>
    /// Defaults: threshold 4, margin 2, circle alignment and top vertical text alignment, which
    /// give the label offsets worked through in Render.
    /// </summary>
    public SteeringModel()
    {
        Threshold(4d);
        Margin(2d);
        Alignment(LabelPosition2.Circle);
        SetSource(VerticalAlign.Top);
    }

    #region Properties
    public double Width()
    {
        return width;
    }
    public void Width(double value)
    {
        width = value;
    }
    public double Height()
    {
        return height;
    }
    public void Height(double value)
    {
        height = value;
    }
    public double Threshold()
    {
        return threshold;
    }
    public void Threshold(double value)
    {
        threshold = value;
    }
    public double Margin()
    {
        return margin;
    }
    public void Margin(double value)
    {
        margin = value;
    }
    public LabelPosition2 Alignment()
    {
        return alignment;
    }
    public void Alignment(LabelPosition2 value)
    {
        alignment = value;
    }
    public Point2D[] Anchors()
    {
        return anchors;
    }
    public void Anchors(Point2D[] value)
    {
        anchors = value;
    }
    #endregion
    public override void Render(RenderContext rc)
    {
        base.Render(rc);
        // The corner is computed before drawing so the label offset and later hit tests share the
        // same point.
        bubbleTopLeft = CreateBounds(Width(), Height());
        Bounds bounds = ComputeUnionRect();

        DrawingExtensions.DrawMarker(
            rc,
            bounds,
            bubbleTopLeft,
            Alignment(),
            Anchors(),
            Threshold(),
            GetFill(),
            GetStroke(),
            GetStrokeThickness());
        if (!String.IsNullOrEmpty(GetTitle()))
        {
            // The label is moved against the sign of the text alignments (GetOwner, GetSource) by
            // Threshold plus Margin. With the defaults 4 and 2 and Right (1), the X offset is minus
            // 6; Center (0) gives 0; Left (minus 1) gives plus 6.
            double textOffsetX = -(int)GetOwner() * (Threshold() + Margin());
            double textOffsetY = -(int)GetSource() * (Threshold() + Margin());

            Point2D textTopLeft = bubbleTopLeft + new Vector2(textOffsetX, textOffsetY);
            DrawingExtensions.DrawLabel(
                rc,
                bounds,
                textTopLeft,
                GetTitle(),
                CreateStyle(),
                ResolveFormat(),
                ResolveNumericValue(),
                GetWidth(),
                GetWeight(),
                GetOwner(),
                GetSource(),
                null);
        }
    }

    protected override FormatMatch ResolveItemCore(HitTestArgs args)
    {
        double distance = bubbleTopLeft.DistanceTo(args.Item());
        // The comparison is strict: with threshold 4, a distance of 3.9 is a hit and exactly 4 is
        // not.
        if (distance < Threshold())
        {
            return new FormatMatch(this, bubbleTopLeft, null, 0d);
        }
        return null;
    }
}
