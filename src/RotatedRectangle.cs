/*
 * Draws a text label inside a padded box that turns with the label's angle, and later reports hits
 * inside that box. Render places the anchor at the mode's point plus Position, measures the text,
 * and builds four corners with ComputeCorners. It draws an axis-aligned rectangle or a polygon,
 * then draws the text on top. The corners are kept in a field that ResolveItemCore tests against,
 * so hit testing finds nothing before the first render. Defaults are a black stroke of thickness
 * 1, a transparent fill, bottom vertical alignment and padding built from 4.0.
 */
using System;
using System.Collections.Generic;

internal sealed class RotatedRectangle : SettingsBase
{
    private IList<Point2D> corners;
    private ArgbColor fill;
    private Vector2 position;
    private BoundingBox2 padding;
    private ArgbColor stroke;
    private double thickness;

    public ArgbColor Fill()
    {
        return fill;
    }

    public void Fill(ArgbColor value)
    {
        fill = value;
    }

    public Vector2 Position()
    {
        return position;
    }

    public void Position(Vector2 value)
    {
        position = value;
    }

    public BoundingBox2 Padding()
    {
        return padding;
    }

    public void Padding(BoundingBox2 value)
    {
        padding = value;
    }

    public ArgbColor Stroke()
    {
        return stroke;
    }

    public void Stroke(ArgbColor value)
    {
        stroke = value;
    }

    public double Thickness()
    {
        return thickness;
    }

    public void Thickness(double value)
    {
        thickness = value;
    }

    public RotatedRectangle()
    {
        Stroke(NamedColors.Black);
        Fill(NamedColors.Transparent);
        Thickness(1.0);
        SetSource(VerticalAlign.Bottom);
        Padding(new BoundingBox2(4.0));
    }

    public override void Render(RenderContext dc)
    {
        base.Render(dc);

        // Obtain the anchor location of the text.
        Point2D center = CreateBoundsFromRect(GetMode()) + Position();

        // Measure the text and clip to the drawing area.
        Bounds clipArea = ComputeUnionRect();
        // The measured width and height decide how far the corners reach from the anchor before
        // padding is added.
        LabelStyle bounds = dc.MeasureText(GetTitle(), ResolveFormat(), ResolveNumericValue(), GetWidth());
        dc.CanDraw(clipArea);

        // Calculate each of the bounding box's corners.
        corners = ComputeCorners(center, bounds, Padding(), GetWeight(), GetOwner(), GetSource());

        // Draw this shape as a plain rectangle unless it is rotated.
        if ((GetWeight() % 90.0).Equals(0.0))
        {
            // Draw the outline of the shape.
            Bounds outlineArea = Bounds.FromCorners(corners[0].X(), corners[0].Y(), corners[2].X(), corners[2].Y());
            // When the angle is a multiple of 90, the box stays axis-aligned, so opposite corners
            // 0 and 2 span the whole rectangle.
            dc.DrawRectangle(outlineArea, Fill(), Stroke(), Thickness());
        }
        else
        {
            // Draw the outline of the shape.
            dc.DrawPointGroups(corners, Fill(), Stroke(), Thickness(), null, default(Alignment3), false);
        }

        // The text is drawn after the box so it lies over the fill. It uses the same anchor, angle
        // and alignments that placed the corners.
        LabelRenderer.DrawText(dc, center, GetTitle(), ResolveChain(CreateStyle(), -1), ResolveFormat(), ResolveNumericValue(), GetWidth(), GetWeight(), GetOwner(), GetSource(), null);

        // Reset the clipping region.
        dc.ResetClip();
    }

    /// <summary>
    /// Tests the point against the corners stored by the most recent Render, so property changes
    /// made since then take effect only after the next render.
    /// </summary>
    protected override FormatMatch ResolveItemCore(HitTestArgs args)
    {
        // Nothing can be hit before the shape has been drawn.
        if (corners == null)
        {
            return null;
        }

        // Any point inside the four-corner polygon counts as a hit on this shape.
        if (Geometry.IsPointInPolygon(args.Item(), corners))
        {
            return new FormatMatch(this, args.Item(), null, 0.0);
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// Returns the corners in the order top-left, top-right, bottom-right, bottom-left in the box's
    /// own frame. Each corner is the anchor plus rotated offsets. Padding pushes the left and top
    /// edges out by its min values, and the right and bottom edges out by its max values.
    /// </summary>
    private static IList<Point2D> ComputeCorners(Point2D center, LabelStyle bounds, BoundingBox2 borderThickness, double rotationAngle, HorizontalAlign horizontalAlign, VerticalAlign verticalAlign)
    {
        // Determine the horizontal edges relative to the anchor.
        double xInsideLeftSide;
        double xInsideRightSide;
        // The alignment says where the anchor sits on the text. Center splits the width, Right
        // puts all of the text before the anchor, and any other value puts it after. Example:
        // width 40 centred gives edges -20 and 20.
        switch (horizontalAlign)
        {
            case HorizontalAlign.Center:
                xInsideLeftSide = -bounds.Width() * 0.5;
                xInsideRightSide = -xInsideLeftSide;
                break;

            case HorizontalAlign.Right:
                xInsideLeftSide = -bounds.Width();
                xInsideRightSide = 0;
                break;

            default:
                xInsideLeftSide = 0;
                xInsideRightSide = bounds.Width();
                break;
        }

        // We need also to calculate the location of the vertical edges.
        double yInsideTopSide;
        double yInsideBottomSide;

        // Vertical placement follows the same scheme with the height. Example: height 12 with
        // Bottom gives edges -12 and 0, and Middle gives -6 and 6.
        switch (verticalAlign)
        {
            case VerticalAlign.Middle:
                yInsideTopSide = -bounds.Height() * 0.5;
                yInsideBottomSide = -yInsideTopSide;
                break;

            case VerticalAlign.Bottom:
                yInsideTopSide = -bounds.Height();
                yInsideBottomSide = 0;
                break;

            default:
                yInsideTopSide = 0;
                yInsideBottomSide = bounds.Height();
                break;
        }

        // Set variables used to rotate the box
        double cosRotation = Math.Cos(rotationAngle / 180.0 * Math.PI);
        // The angle is in degrees. The two unit vectors are the box's rotated x and y axes; at 90
        // degrees, horizontal is about (0,1) and vertical is about (-1,0).
        double sinRotation = Math.Sin(rotationAngle / 180.0 * Math.PI);

        // 'horizontal' is the horizontal direction, and 'vertical' is the vertical direction
        Vector2 horizontal = new Vector2(cosRotation, sinRotation);
        Vector2 vertical = new Vector2(-sinRotation, cosRotation);

        // Example: angle 0, anchor (100,50), width 40 centred, height 12 bottom-aligned and
        // padding 4 on every side. The first corner is (100-20-4, 50-12-4) = (76,34), and the
        // third is (100+20+4, 50+0+4) = (124,54).
        return new[]
        {
            center +
                horizontal * (xInsideLeftSide - borderThickness.GetMinX()) +
                vertical * (yInsideTopSide - borderThickness.GetMinY()),
            center +
                horizontal * (xInsideRightSide + borderThickness.GetMaxX()) +
                vertical * (yInsideTopSide - borderThickness.GetMinY()),
            center +
                horizontal * (xInsideRightSide + borderThickness.GetMaxX()) +
                vertical * (yInsideBottomSide + borderThickness.GetMaxY()),
            center +
                horizontal * (xInsideLeftSide - borderThickness.GetMinX()) +
                vertical * (yInsideBottomSide + borderThickness.GetMaxY())
        };
    }
}
