/*
 * Draws an image as a chart element. XStart and XEnd give the anchor's x and y, YStart and YEnd
 * add an offset, and Width and Height give the drawn size, each in its own unit. The alignment
 * then shifts the box. Render stores the final box, and ResolveItemCore hit-tests against it, so
 * hits reflect the latest render.
 */
using System;

internal sealed class ShapeRenderer : GeometryElement
{
	private Bounds bounds;

	private ImageFile image;

	private HorizontalAlign horizontalAlign;

	private Dimension xStart;

	private Dimension xEnd;

	private Dimension yStart;

	private Dimension yEnd;

	private Dimension widthDimension;

	private Dimension heightDimension;

	private double cornerRadius;

	private bool filled;

	private VerticalAlign verticalAlign;

	/// <summary>
	/// The defaults anchor the image at the middle of the plot area with no offset. Size is NaN, so
	/// the image's own size is used. Corner radius is 1, the shape is filled and it is centered.
	/// </summary>
	public ShapeRenderer()
	{
		SetXStart(new Dimension(0.5, DimensionUnit.RelativeToPlotArea));
		SetXEnd(new Dimension(0.5, DimensionUnit.RelativeToPlotArea));
		SetYStart(new Dimension(0.0, DimensionUnit.ScreenUnits));
		SetYEnd(new Dimension(0.0, DimensionUnit.ScreenUnits));
		SetWidth(new Dimension(double.NaN, DimensionUnit.ScreenUnits));
		SetHeight(new Dimension(double.NaN, DimensionUnit.ScreenUnits));
		SetCornerRadius(1.0);
		SetFilled(true);
		SetHorizontalAlign(HorizontalAlign.Center);
		SetVerticalAlign(VerticalAlign.Middle);
	}

	public ImageFile GetStroke()
	{
		return image;
	}

	public void SetStroke(ImageFile value)
	{
		image = value;
	}

	public HorizontalAlign GetHorizontalAlign()
	{
		return horizontalAlign;
	}

	public void SetHorizontalAlign(HorizontalAlign value)
	{
		horizontalAlign = value;
	}

	public Dimension GetXStart()
	{
		return xStart;
	}

	public void SetXStart(Dimension value)
	{
		xStart = value;
	}

	public Dimension GetXEnd()
	{
		return xEnd;
	}

	public void SetXEnd(Dimension value)
	{
		xEnd = value;
	}

	public Dimension GetYStart()
	{
		return yStart;
	}

	public void SetYStart(Dimension value)
	{
		yStart = value;
	}

	public Dimension GetYEnd()
	{
		return yEnd;
	}

	public void SetYEnd(Dimension value)
	{
		yEnd = value;
	}

	public Dimension GetWidth2()
	{
		return widthDimension;
	}

	public void SetWidth(Dimension value)
	{
		widthDimension = value;
	}

	public Dimension GetHeight()
	{
		return heightDimension;
	}

	public void SetHeight(Dimension value)
	{
		heightDimension = value;
	}

	public double GetCornerRadius()
	{
		return cornerRadius;
	}

	public void SetCornerRadius(double value)
	{
		cornerRadius = value;
	}

	public bool GetFilled()
	{
		return filled;
	}

	public void SetFilled(bool value)
	{
		filled = value;
	}

	public VerticalAlign GetVerticalAlign()
	{
		return verticalAlign;
	}

	public void SetVerticalAlign(VerticalAlign value)
	{
		verticalAlign = value;
	}

	public override void Render(RenderContext context)
	{
		base.Render(context);
		Point2D position = ComputeSize(GetXStart(), GetXEnd(), context, GetHost());
		Vector2 offset = ComputeOffset(GetYStart(), GetYEnd(), context, GetHost());
		Point2D location = position + offset;
		Bounds clipBounds = ComputeUnionRect();
		Vector2 size = ComputeOffset(GetWidth2(), GetHeight(), context, GetHost());
		double width = size.X();
		double height = size.Y();
		// With both sizes NaN the image's own size is used; with one NaN the other is derived to
		// keep the aspect ratio, so a 200×100 image with height 50 gets width 100.
		if (double.IsNaN(width) && double.IsNaN(height))
		{
			width = GetStroke().GetWidth();
			height = GetStroke().GetHeight();
		}
		if (double.IsNaN(width))
		{
			width = height / GetStroke().GetHeight() * GetStroke().GetWidth();
		}
		if (double.IsNaN(height))
		{
			height = width / GetStroke().GetWidth() * GetStroke().GetHeight();
		}
		// Negative sizes become positive here, so the alignment steps below always subtract a
		// non-negative amount from x and y.
		width = Math.Abs(width);
		height = Math.Abs(height);
		double x = location.X();
		double y = location.Y();
		// Center subtracts half the width and Right subtracts all of it, while any other alignment
		// keeps x; x 100 with width 40, centered, gives 80. Middle and Bottom treat y the same
		// way.
		if (GetHorizontalAlign() == HorizontalAlign.Center)
		{
			x -= width * 0.5;
		}
		if (GetHorizontalAlign() == HorizontalAlign.Right)
		{
			x -= width;
		}
		if (GetVerticalAlign() == VerticalAlign.Middle)
		{
			y -= height * 0.5;
		}
		if (GetVerticalAlign() == VerticalAlign.Bottom)
		{
			y -= height;
		}
		bounds = new Bounds(x, y, width, height);
		Dimension start = GetXStart();
		// A data-unit anchor on either coordinate draws clipped to the rectangle from
		// ComputeUnionRect; otherwise the image is drawn without that clip.
		if (start.GetUnit() == DimensionUnit.Data || GetXEnd().GetUnit() == DimensionUnit.Data)
		{
			DrawingExtensions.DrawClippedTiles(context, clipBounds, GetStroke(), x, y, width, height, GetCornerRadius(), GetFilled());
		}
		else
		{
			DrawingExtensions.DrawTiledImage(context, GetStroke(), x, y, width, height, GetCornerRadius(), GetFilled());
		}
	}

	protected override FormatMatch ResolveItemCore(HitTestArgs args)
	{
		if (bounds.Contains(args.Item()))
		{
			return new FormatMatch(this, args.Item());
		}
		return null;
	}

	protected Point2D ComputeSize(Dimension x, Dimension y, RenderContext context, Document2 document)
	{
		// If either coordinate is in data units, both values are mapped together through
		// GetStart().ToScreen with GetEnd(), whatever the other coordinate's unit is.
		if (x.GetUnit() == DimensionUnit.Data || y.GetUnit() == DimensionUnit.Data)
		{
			return GetStart().ToScreen(x.GetValue(), y.GetValue(), GetEnd());
		}
		double left;
		switch (x.GetUnit())
		{
		case DimensionUnit.RelativeToViewport:
			left = document.GetWidth() * x.GetValue();
			break;
		// Plot-area positions start at the plot's left edge: left 50, width 400 and value 0.5 give
		// 250; y likewise starts at the plot's bottom.
		case DimensionUnit.RelativeToPlotArea:
		{
			Bounds plotArea = document.GetPlotArea();
			double num = plotArea.Left();
			plotArea = document.GetPlotArea();
			left = num + plotArea.Width() * x.GetValue();
			break;
		}
		// Screen units and any other unit use the value as is.
		default:
			left = x.GetValue();
			break;
		}
		double top;
		switch (y.GetUnit())
		{
		case DimensionUnit.RelativeToViewport:
			top = document.GetHeight() * y.GetValue();
			break;
		case DimensionUnit.RelativeToPlotArea:
		{
			Bounds plotArea = document.GetPlotArea();
			double num = plotArea.Bottom();
			plotArea = document.GetPlotArea();
			top = num + plotArea.Height() * y.GetValue();
			break;
		}
		default:
			top = y.GetValue();
			break;
		}
		return new Point2D(left, top);
	}

	/// <summary>
	/// Unlike ComputeSize, this yields lengths, so plot-area fractions are scaled by width or
	/// height without adding an edge.
	/// </summary>
	protected Vector2 ComputeOffset(Dimension x, Dimension y, RenderContext context, Document2 document)
	{
		double dx;
		switch (x.GetUnit())
		{
		case DimensionUnit.RelativeToPlotArea:
		{
			Bounds plotArea = document.GetPlotArea();
			dx = plotArea.Width() * x.GetValue();
			break;
		}
		// A data-unit length is the transformed value minus the transformed 0.
		case DimensionUnit.Data:
			dx = GetStart().Transform(x.GetValue()) - GetStart().Transform(0.0);
			break;
		case DimensionUnit.RelativeToViewport:
			dx = document.GetWidth() * x.GetValue();
			break;
		default:
			dx = x.GetValue();
			break;
		}
		double dy;
		switch (y.GetUnit())
		{
		case DimensionUnit.RelativeToPlotArea:
		{
			Bounds plotArea = document.GetPlotArea();
			dy = plotArea.Height() * y.GetValue();
			break;
		}
		case DimensionUnit.Data:
			// The y distance is negated: if the transform gives 300 for 0 and 200 for 10, dy is
			// 100.
			dy = 0.0 - GetEnd().Transform(y.GetValue()) + GetEnd().Transform(0.0);
			break;
		case DimensionUnit.RelativeToViewport:
			dy = document.GetHeight() * y.GetValue();
			break;
		default:
			dy = y.GetValue();
			break;
		}
		return new Vector2(dx, dy);
	}
}
