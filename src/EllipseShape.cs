using System;

/// <summary>
/// Represents an ellipse on the canvas, defined by its center and its size.
/// </summary>
internal sealed class EllipseShape : ViewElement
{
    private Bounds screenRectangle;
    /// <summary>
    /// Initializes a new instance of the <see cref="T:EllipseShape"/> class.
    /// </summary>
    public EllipseShape()
    {
        // The size starts as NaN, so every corner computed while rendering stays NaN until both
        // Width and Height are set.
        this.Width(double.NaN);
        this.Height(double.NaN);
    }

    /// <summary>
    /// The x-coordinate of the center of this ellipse.
    /// </summary>
    public double X()
    {
        return this.x;
    }

    public void X(double value)
    {
        this.x = value;
    }
    private double x;

    /// <summary>
    /// The y-coordinate of the center of this ellipse.
    /// </summary>
    public double Y()
    {
        return this.y;
    }

    public void Y(double value)
    {
        this.y = value;
    }
    private double y;

    /// <summary>
    /// The width of this ellipse.
    /// </summary>
    public double Width()
    {
        return this.width;
    }

    public void Width(double value)
    {
        this.width = value;
    }
    private double width;

    /// <summary>
    /// The height of this ellipse.
    /// </summary>
    public double Height()
    {
        return this.height;
    }

    public void Height(double value)
    {
        this.height = value;
    }
    private double height;

    /// <summary>
    /// Renders this ellipse and, when a text is set, its label.
    /// </summary>
    /// <param name="dc">The render context to draw into.</param>
    public override void Render(RenderContext dc)
    {
        base.Render(dc);
        // The rectangle is cached here for hit testing and for the label position, so it must be
        // computed before the label is drawn, and it reflects only the last render. For example,
        // center (10, 20) with size 4 by 6 maps corners (8, 17) and (12, 23).
        this.screenRectangle = new Bounds(this.CreateBounds(this.X() - this.Width() / 2.0, this.Y() - this.Height() / 2.0), this.CreateBounds(this.X() + this.Width() / 2.0, this.Y() + this.Height() / 2.0));
        Bounds geometry = this.ComputeUnionRect();
        DrawingExtensions.DrawEllipsePoints(dc, geometry, this.screenRectangle, this.ResolveChain(this.GetFill(), -1), this.ResolveOrDefault(this.GetStroke(), -1), this.GetStrokeThickness(), 100);
        if (!string.IsNullOrEmpty(this.GetTitle()))
        {
            Point2D vector = this.ResolveWith(() => this.GetTextPosition());
            DrawingExtensions.DrawLabel(dc, geometry, vector, this.GetTitle(), this.CreateStyle(), this.ResolveFormat(), this.ResolveNumericValue(), this.GetWidth(), this.GetWeight(), this.GetOwner(), this.GetSource(), default(LabelStyle?));
        }
    }

    /// <summary>
    /// Returns a hit result when the specified point lies within the bounds of this ellipse.
    /// </summary>
    protected override FormatMatch ResolveItemCore(HitTestArgs p)
    {
        // This tests the bounding rectangle, not the curve, so points near its corners also count
        // as hits.
        if (this.screenRectangle.Contains(p.Item()))
        {
            return new FormatMatch(this, p.Item(), null, 0.0);
        }
        return null;
    }

    private Point2D GetTextPosition()
    {
        return this.screenRectangle.Center();
    }
}
