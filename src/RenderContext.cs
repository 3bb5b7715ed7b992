using System.Collections.Generic;

/// <summary>
/// The drawing surface the charts render through: lines, polygons, shapes, text, images and a
/// clip rectangle, in screen coordinates. ShapeRendererBase implements it.
/// </summary>
internal interface RenderContext
{
    /// <summary>True when the output goes to a screen rather than a file.</summary>
    bool IsActive();

    void DrawPoints(IList<Point2D> points, ArgbColor stroke, double thickness, double[] dashArray, Alignment3 join, bool aliased);

    void DrawPointGroups(IList<Point2D> points, ArgbColor fill, ArgbColor stroke, double thickness, double[] dashArray, Alignment3 join, bool aliased);

    void DrawPointGroups(IList<IList<Point2D>> groups, ArgbColor fill, ArgbColor stroke, double thickness, double[] dashArray, Alignment3 join, bool aliased);

    void DrawSegments(IList<Point2D> points, ArgbColor stroke, double thickness, double[] dashArray, Alignment3 join, bool aliased);

    void DrawShape(Bounds bounds, ArgbColor fill, ArgbColor stroke, double thickness);

    void DrawShapes(IList<Bounds> shapes, ArgbColor fill, ArgbColor stroke, double thickness);

    void DrawRectangle(Bounds bounds, ArgbColor fill, ArgbColor stroke, double thickness);

    void DrawRectangles(IList<Bounds> rectangles, ArgbColor fill, ArgbColor stroke, double thickness);

    void DrawLabel(Point2D position, string text, ArgbColor color, string fontFamily, double fontSize, double fontWeight, double rotation, HorizontalAlign horizontalAlign, VerticalAlign verticalAlign, LabelStyle? maxSize);

    LabelStyle MeasureText(string text, string fontFamily, double fontSize, double fontWeight);

    void ApplyStyle(ImageFile image, double srcX, double srcY, double srcWidth, double srcHeight, double destX, double destY, double destWidth, double destHeight, double opacity, bool interpolate);

    /// <summary>Sets the clip rectangle; false when the surface cannot clip.</summary>
    bool CanDraw(Bounds clip);

    void ResetClip();

    void Annotate(string text);

    /// <summary>Releases what the drawing of one frame cached and no longer uses.</summary>
    void Prepare();
}
