/*
 * Base for plot elements placed between two axes of a host. Axis names are resolved to axis
 * objects, and the resolved pair converts points between data and screen coordinates.
 * ResolveEndpoints must run before the conversion or bounds methods, because they all call into
 * the resolved start and end. The shape defaults to bid.Rectangle.
 */
using System;

internal abstract class GeometryElement : FormatterBase
{
	private bid shape;

	private Element3 start;

	private string startName;

	private Element3 end;

	private string endName;

	protected GeometryElement()
	{
		SetShape(bid.Rectangle);
	}

	public bid GetShape()
	{
		return shape;
	}

	public void SetShape(bid value)
	{
		shape = value;
	}

	public Element3 GetStart()
	{
		return start;
	}

	private void SetStart(Element3 value)
	{
		start = value;
	}

	public string GetStartName()
	{
		return startName;
	}

	public void SetStartName(string value)
	{
		startName = value;
	}

	public Element3 GetEnd()
	{
		return end;
	}

	private void SetEnd(Element3 value)
	{
		end = value;
	}

	public string GetEndName()
	{
		return endName;
	}

	public void SetEndName(string value)
	{
		endName = value;
	}

	public void ResolveEndpoints()
	{
		// A null name selects the host default: the start falls back to the default X axis and the
		// end to the default Y axis.
		SetStart((GetStartName() != null) ? GetHost().GetAxis(GetStartName()) : GetHost().GetDefaultXAxis());
		SetEnd((GetEndName() != null) ? GetHost().GetAxis(GetEndName()) : GetHost().GetDefaultYAxis());
	}

	public virtual void Render(RenderContext context)
	{
	}

	public Point2D CreateBounds(double x, double y)
	{
		// Conversion is delegated to the start axis, which also receives the end axis;
		// CreateRectFromBounds goes the other way through ToGeographic.
		return GetStart().ToScreen(x, y, GetEnd());
	}

	public Point2D CreateBoundsFromRect(DoublePoint bitmapPoint)
	{
		return GetStart().ToScreen(bitmapPoint.GetX(), bitmapPoint.GetY(), GetEnd());
	}

	public DoublePoint CreateRectFromBounds(Point2D bitmapPoint)
	{
		return GetStart().ToGeographic(bitmapPoint.X(), bitmapPoint.Y(), GetEnd());
	}

	protected override FormatMatch ResolveItemCore(HitTestArgs instanceAccessor)
	{
		return null;
	}

	protected Bounds ComputeUnionRect()
	{
		// The horizontal extent comes from the start axis and the vertical extent from the end
		// axis. Taking min and max keeps the size non-negative when an axis runs backwards: screen
		// X from 300 to 100 gives left 100 and width 200.
		double left = Math.Min(GetStart().GetScreenMin().X(), GetStart().GetScreenMax().X());
		double top = Math.Min(GetEnd().GetScreenMin().Y(), GetEnd().GetScreenMax().Y());
		double right = Math.Max(GetStart().GetScreenMin().X(), GetStart().GetScreenMax().X());
		double bottom = Math.Max(GetEnd().GetScreenMin().Y(), GetEnd().GetScreenMax().Y());
		Bounds resultRect = new Bounds(left, top, right - left, bottom - top);
		return resultRect;
	}
}
