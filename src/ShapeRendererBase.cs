/*
 * Supplies default drawing for a renderer whose subclasses implement point drawing, point-group
 * drawing, label drawing and text measuring. Ellipses are approximated by 40 sampled points and
 * rectangles by their four corners, and both are sent through the abstract single-group
 * DrawPointGroups. The list overloads fan out to one call per item. The remaining hooks are empty,
 * CanDraw answers false, and the active flag starts true.
 */
using System;
using System.Collections.Generic;

internal abstract class ShapeRendererBase : RenderContext {

    private bool active;
    public abstract void DrawPoints(IList<Point2D> points, ArgbColor color, double lineWidth, double[] dashPattern, Alignment3 alignment, bool closed);
    public abstract void DrawPointGroups(IList<Point2D> points, ArgbColor lineColor, ArgbColor fillColor, double lineWidth, double[] dashPattern, Alignment3 alignment, bool closed);
    public abstract void DrawLabel(Point2D position, string text, ArgbColor color, string fontName, double fontSize, double rotation, double padding, HorizontalAlign horizontalAlign, VerticalAlign verticalAlign, LabelStyle? style);
    public abstract LabelStyle MeasureText(string text, string fontName, double fontSize, double maxWidth);

    protected ShapeRendererBase() {
        this.SetActive(true);
    }

    public bool IsActive() {
        return active;
    }

    public void SetActive(bool value) {
        active = value;
    }

    public virtual void DrawShape(Bounds bounds, ArgbColor lineColor, ArgbColor fillColor, double lineWidth) {
        // Forty samples are passed with closed set to false, no dash pattern and default
        // alignment; DrawRectangle passes closed as true instead.
        Point2D[] points = ComputeEllipsePoints(bounds, 40);
        DrawPointGroups(points, lineColor, fillColor, lineWidth, null, default(Alignment3), false);
    }

    public virtual void DrawShapes(IList<Bounds> shapes, ArgbColor lineColor, ArgbColor fillColor, double lineWidth) {
        foreach (Bounds shape in shapes) {
            DrawShape(shape, lineColor, fillColor, lineWidth);
        }
    }

    public virtual void DrawSegments(IList<Point2D> points, ArgbColor color, double lineWidth, double[] dashPattern, Alignment3 alignment, bool closed) {
        // Points pair up as (0,1), (2,3) and so on, each pair sent as its own two-point DrawPoints
        // call; with 5 points, two segments are drawn and point 4 is dropped.
        for (int index = 0; index + 1 < points.Count; index += 2) {
            DrawPoints(new Point2D[] {
                points[index],
                points[index + 1]
            }, color, lineWidth, dashPattern, alignment, closed);
        }
    }

    public virtual void DrawPointGroups(IList<IList<Point2D>> groups, ArgbColor lineColor, ArgbColor fillColor, double lineWidth, double[] dashPattern, Alignment3 alignment, bool closed) {
        foreach (IList<Point2D> group in groups) {
            // The group is typed IList<Point2D>, so this call resolves to the abstract overload
            // rather than recursing into this one.
            DrawPointGroups(group, lineColor, fillColor, lineWidth, dashPattern, alignment, closed);
        }
    }

    public virtual void DrawRectangle(Bounds bounds, ArgbColor lineColor, ArgbColor fillColor, double lineWidth) {
        Point2D[] points = ComputeRectanglePoints(bounds);
        DrawPointGroups(points, lineColor, fillColor, lineWidth, null, default(Alignment3), true);
    }

    public virtual void DrawRectangles(IList<Bounds> rectangles, ArgbColor lineColor, ArgbColor fillColor, double lineWidth) {
        foreach (Bounds rectangle in rectangles) {
            DrawRectangle(rectangle, lineColor, fillColor, lineWidth);
        }
    }

    public virtual void Annotate(string text) {
    }

    public virtual void Prepare() {
    }

    public virtual void ApplyStyle(ImageFile image, double x, double y, double width, double height, double sourceX, double sourceY, double sourceWidth, double sourceHeight, double opacity, bool smooth) {
    }

    public virtual bool CanDraw(Bounds bounds) {
        // Returns false for any bounds unless a subclass overrides it.
        return false;
    }

    public virtual void ResetClip() {
    }

    /// <summary>
    /// Samples count points at angle 2π·i/count for i from 0 to count - 1, so the last point stops
    /// one step before the first; count 4 gives (cx+rx, cy), (cx, cy+ry), (cx-rx, cy), (cx, cy-ry).
    /// </summary>
    protected static Point2D[] ComputeEllipsePoints(Bounds bounds, int count) {
        int index;
        Point2D[] points;
        double angle;
        Point2D center = bounds.Center();
        double centerX = center.X();
        center = bounds.Center();
        double centerY = center.Y();
        double radiusX = bounds.Width() / 2d;
        double radiusY = bounds.Height() / 2d;
        // A count of 0 yields an empty array, and a negative count throws when the array is
        // allocated.
        points = new Point2D[count];
        for (index = 0; index < count; index++) {
            angle = 6.283185307179586 * index / count;
            points[index] = new Point2D(centerX + Math.Cos(angle) * radiusX, centerY + Math.Sin(angle) * radiusY);
        }
        return points;
    }

    protected static Point2D[] ComputeRectanglePoints(Bounds bounds) {
        // Corners run left-bottom, left-top, right-top, right-bottom, so each consecutive pair
        // shares an edge.
        return new Point2D[] {
            new Point2D(bounds.Left(), bounds.Bottom()),
            new Point2D(bounds.Left(), bounds.Top()),
            new Point2D(bounds.Right(), bounds.Top()),
            new Point2D(bounds.Right(), bounds.Bottom())
        };
    }
}
