/*
 * Draws a filled shape whose outline comes from the child points, with an optional title label,
 * and hit-tests a point against that same outline. Render is the only writer of _Points.
 * ResolveItemCore and ComputeCentroid read it, so hit-testing finds nothing until Render has run.
 * HitTestArgs carries the tested point and a weight, and neither can change after construction.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed class LayoutBuilder : ViewElement
{
    /// <summary>
    /// Null until the first Render, then rebuilt on every Render from the current children.
    /// </summary>
    private IList<Point2D> _Points;
    private Alignment3 _Header;
    private Alignment _Footer;
    private System.Collections.Generic.List<DoublePoint> _Children;

    /// <summary>
    /// Children starts as an empty list. Its setter is private, so callers fill the list that
    /// Children() returns, and Render draws nothing until that list has items.
    /// </summary>
    public LayoutBuilder()
    {
        this.Footer(default(Alignment));
        this.Header(default(Alignment3));
        this.Children(new System.Collections.Generic.List<DoublePoint>());
    }

    public Alignment3 Header()
    {
        return this._Header;
    }

    public void Header(Alignment3 value)
    {
        this._Header = value;
    }

    public Alignment Footer()
    {
        return this._Footer;
    }

    public void Footer(Alignment value)
    {
        this._Footer = value;
    }

    public System.Collections.Generic.List<DoublePoint> Children()
    {
        return this._Children;
    }

    private void Children(System.Collections.Generic.List<DoublePoint> value)
    {
        this._Children = value;
    }

    public override void Render(RenderContext context)
    {
        base.Render(context);

        if (this.Children() == null)
            return;
        // Each child is mapped through CreateBoundsFromRect, so the outline always reflects the
        // children at render time.
        this._Points = System.Linq.Enumerable.ToList<Point2D>(System.Linq.Enumerable.Select(this.Children(), new Func<DoublePoint, Point2D>(this.CreateBoundsFromRect)));

        // With no children nothing is drawn, but _Points stays an empty, non-null list.
        if (this._Points.Count == 0)
            return;

        Bounds bounds = this.ComputeUnionRect();
        DrawingExtensions.DrawPolylineShape(context, bounds, this._Points, 16.0, this.ResolveOrDefault(this.GetStroke(), -1), this.ResolveChain(this.GetFill(), -1), this.GetStrokeThickness(), this.Footer(), this.Header(), false);

        // The label is drawn only for a non-empty title and is placed at the centroid of the same
        // points that form the outline.
        if (!string.IsNullOrEmpty(this.GetTitle()))
        {
            Point2D labelPosition = this.ResolveWith(new Func<Point2D>(this.ComputeCentroid));
            DrawingExtensions.DrawLabel(context, bounds, labelPosition, this.GetTitle(), this.CreateStyle(), this.ResolveFormat(), this.ResolveNumericValue(), this.GetWidth(), this.GetWeight(), this.GetOwner(), this.GetSource(), default(LabelStyle?));
        }
    }

    /// <summary>
    /// Returns null before any Render, or when the point lies outside the outline. Otherwise the
    /// match echoes the tested point with a weight of 0.
    /// </summary>
    protected override FormatMatch ResolveItemCore(HitTestArgs args)
    {
        if (this._Points == null)
            return null;

        Point2D point = args.Item();
        if (!Geometry.IsPointInPolygon(point, this._Points))
            return null;

        return new FormatMatch(this, args.Item(), null, 0.0);
    }

    private Point2D ComputeCentroid()
    {
        return Geometry.Centroid(this._Points);
    }
}

/// <summary>
/// Both setters are private, so an instance keeps the point and weight it was built with.
/// </summary>
internal sealed class HitTestArgs
{
    private Point2D item;
    private double weight;

    public HitTestArgs(Point2D item, double weight)
    {
        this.Item(item);
        this.Weight(weight);
    }

    public Point2D Item()
    {
        return this.item;
    }

    private void Item(Point2D value)
    {
        this.item = value;
    }

    public double Weight()
    {
        return this.weight;
    }

    private void Weight(double value)
    {
        this.weight = value;
    }
}
