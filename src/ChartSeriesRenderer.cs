/*
 * Draws a series as filled segments split at a horizontal threshold, with points at or above it
 * and points below it kept in separate lists and drawn with separate color sets. Finish prepares
 * the two lists, splitting them with SplitPoints unless IsBuilt is true. Write then runs
 * BuildSegments once per list through one shared SeriesRenderState. The FinalizeSegment override
 * casts its context back to that state and fills each segment against the state's baseline. Reset2
 * fills in host defaults for the color and line style, and FindCandidate supplies hover text.
 */
using System;
using System.Collections.Generic;

internal sealed class ChartSeriesRenderer : CachedSeries
{
	private ArgbColor defaultColor;

	/// <summary>
	/// Points drawn with the first color set in Write, either produced by SplitPoints or taken
	/// straight from GetActualPoints in Finish.
	/// </summary>
	private List<DoublePoint> abovePoints;

	private List<DoublePoint> belowPoints;

	/// <summary>
	/// Cursor into GetActualPoints for the marker pass in Write, kept between calls so the next
	/// search starts from it.
	/// </summary>
	private int windowStartIndex;

	private ArgbColor lineBrush;

	private double[] levels;

	private Alignment layout;

	private ArgbColor hoverBrush;

	private ArgbColor selectionBrush;

	private double threshold;

	public ChartSeriesRenderer()
	{
		SetBaseOffset(NamedColors.Blue);
		SetPairedOffset(NamedColors.NearTransparentBlack);
		LineBrush(NamedColors.NearTransparentBlack);
		HoverBrush(NamedColors.NearTransparentBlack);
		SelectionBrush(NamedColors.NearTransparentBlack);
		Layout(Alignment.Solid);
	}

	public ArgbColor LineBrush()
	{
		return lineBrush;
	}

	public void LineBrush(ArgbColor value)
	{
		lineBrush = value;
	}

	/// <summary>
	/// Line brush passed through ReplaceIfWhite with the shifted offset color at alpha 100; Write
	/// uses it as the fill of the second pass.
	/// </summary>
	public ArgbColor DimmedLineBrush()
	{
		return LineBrush().ReplaceIfWhite(ArgbColor.WithAlpha(100, ComputeShiftedOffset()));
	}

	public override ArgbColor ComputeShiftedOffset()
	{
		return GetBaseOffset().ReplaceIfWhite(defaultColor);
	}

	public double[] Levels()
	{
		return levels;
	}

	public void Levels(double[] value)
	{
		levels = value;
	}

	public Alignment Layout()
	{
		return layout;
	}

	public void Layout(Alignment value)
	{
		layout = value;
	}

	/// <summary>
	/// Automatic is treated as Solid here; Reset2 normally replaces Automatic with the host's line
	/// style before this runs.
	/// </summary>
	public Alignment ResolvedLayout()
	{
		if (Layout() == Alignment.Automatic)
		{
			return Alignment.Solid;
		}
		return Layout();
	}
	
	/// <summary>
	/// An explicit Levels array wins; otherwise the dash array comes from the resolved layout.
	/// </summary>
	public double[] ResolvedLevels()
	{
		double[] array = Levels();
		if (array == null)
		{
			array = DashPatterns.GetDashArray(ResolvedLayout());
		}
		return array;
	}

	public ArgbColor HoverBrush()
	{
		return hoverBrush;
	}

	public void HoverBrush(ArgbColor value)
	{
		hoverBrush = value;
	}

	public ArgbColor SelectionBrush()
	{
		return selectionBrush;
	}

	public void SelectionBrush(ArgbColor value)
	{
		selectionBrush = value;
	}

	public double Threshold()
	{
		return threshold;
	}

	public void Threshold(double value)
	{
		threshold = value;
	}

	public override HitResult FindCandidate(Point2D point, bool interpolate)
	{
		HitResult result;
		if (interpolate && CanInterpolate())
		{
			result = GetNearestInterpolatedPoint(GetActualPoints(), point);
		}
		else
		{
			result = GetNearestPoint(GetActualPoints(), point);
		}
		// On a hit, the text comes from the title template, filled with the title, the axis titles
		// (looked-up defaults when null) and the formatted x and y; a null result is returned
		// unchanged.
		if (result != null)
		{
			DoublePoint dataPoint = result.GetDataPoint();
			result.SetText(FormatHelpers.FormatTemplate(GetCulture(), GetTitle(), result.GetItem(), new object[]
			{
				GetTitle(),
				XAxis().Title() ?? StringTable.Lookup(1354098691),
				XAxis().FormatValue(dataPoint.GetX()),
				YAxis().Title() ?? StringTable.Lookup(1354099195),
				YAxis().FormatValue(dataPoint.GetY())
			}));
		}
		return result;
	}

	public override void Write(RenderContext rc)
	{
		double xMin = XAxis().GetActualMinimum();
		double xMax = XAxis().GetActualMaximum();
		// Each list's start index is searched again from xMin, seeded with the previous index; the
		// second list's index is stored through SetSampleCount.
		SetWindowStartIndex(this.FindWindowStartIndex<DoublePoint>(abovePoints, new Func<DoublePoint, double>(GetValue), xMin, GetWindowStartIndex()));
		SetSampleCount(this.FindWindowStartIndex<DoublePoint>(belowPoints, new Func<DoublePoint, double>(GetValue), xMin, GetSampleCount()));
		double minDistSquared = SmoothingTolerance() * SmoothingTolerance();
		Bounds clippingRect = CreateSegment();
		rc.CanDraw(clippingRect);
		SeriesRenderState context = new SeriesRenderState();
		context.SetItems(abovePoints);
		context.SetStartIndex(GetWindowStartIndex());
		context.SetStep(xMax);
		context.SetTarget(rc);
		context.SetBounds(clippingRect);
		context.SetWidth(minDistSquared);
		context.SetIsClosed(false);
		context.SetOffset(ResolveLineStyle());
		context.SetFill(ComputePairedOffset());
		context.SetMarkerFill(ResolveHighlightStyle());
		context.SetMarkerStroke(ShadowStyle());
		context.SetValues(ResolveDashPattern());
		context.SetBaseline(Threshold());
		BuildSegments(context);
		// The same context is reused for the second pass, so step, target, bounds and width carry
		// over and only the fields set below change.
		context.SetItems(belowPoints);
		context.SetStartIndex(GetSampleCount());
		context.SetIsClosed(GetEnabled());
		context.SetOffset(ComputeShiftedOffset());
		context.SetFill(DimmedLineBrush());
		context.SetMarkerFill(HoverBrush());
		context.SetMarkerStroke(SelectionBrush());
		context.SetValues(ResolvedLevels());
		// The baseline stays at Threshold unless IsBuilt, in which case GetScale replaces it.
		if (IsBuilt())
		{
			context.SetBaseline(GetScale());
		}
		BuildSegments(context);
		// When not built, markers for all visible points are drawn here; when built,
		// FinalizeSegment draws them per segment instead.
		if (!IsBuilt())
		{
			double[] markerSizes = new double[] { MarkerSize() };
			double limit = Threshold();
			List<DoublePoint> points = GetActualPoints();
			List<Point2D> aboveMarkers = new List<Point2D>();
			List<Point2D> belowMarkers = new List<Point2D>();
			windowStartIndex = this.FindWindowStartIndex<DoublePoint>(points, new Func<DoublePoint, double>(GetValue), xMin, windowStartIndex);
			int clipCount = 0;
			// Points are sorted by the same y >= limit rule as SplitPoints. The loop breaks just
			// after adding the second point whose x exceeds xMax, so up to two points past the
			// right edge still get markers.
			for (int i = windowStartIndex; i < points.Count; i++)
			{
				DoublePoint point = points[i];
				(point.GetY() >= limit ? aboveMarkers : belowMarkers).Add(ToScreenPoint(point.GetX(), point.GetY()));
				clipCount += point.GetX() > xMax ? 1 : 0;
				if (clipCount > 1)
				{
					break;
				}
			}
			DrawingExtensions.DrawMarkers(rc, clippingRect, aboveMarkers, ValueLabelMode(), null, markerSizes, ResolveHighlightStyle(), ShadowStyle(), ShadowOffset(), 1, default(Point2D));
			DrawingExtensions.DrawMarkers(rc, clippingRect, belowMarkers, ValueLabelMode(), null, markerSizes, HoverBrush(), SelectionBrush(), ShadowOffset(), 1, default(Point2D));
		}
		rc.ResetClip();
	}

	protected internal override void Reset2()
	{
		base.Reset2();
		if (GetBaseOffset().IsWhite())
		{
			// A white base offset is treated as unset, so the host's default color is stored for
			// ComputeShiftedOffset.
			defaultColor = GetHost().GetDefaultColor();
		}
		if (Layout() == Alignment.Automatic)
		{
			Layout(GetHost().GetDefaultLineStyle());
		}
	}

	protected internal override void Finish()
	{
		base.Finish();
		if (IsBuilt())
		{
			// Built data is not split: actual points feed the first pass and active items the
			// second.
			abovePoints = GetActualPoints();
			belowPoints = GetActiveItems();
			return;
		}
		SplitPoints(GetActualPoints());
	}

	protected override List<Point2D> FinalizeSegment(SegmentContext context, List<Point2D> points)
	{
		List<Point2D> result = base.FinalizeSegment(context, points);
		SeriesRenderState state = (SeriesRenderState)context;
		// The polygon is the two baseline points followed by the segment points, drawn with the
		// pass's fill and a transparent stroke.
		List<Point2D> polygon = new List<Point2D>(CreateBaseline(result, state.GetBaseline()));
		polygon.AddRange(result);
		DrawingExtensions.DrawPolylineShape(context.GetTarget(), context.GetBounds(), polygon, context.GetWidth(), ResolveChain(state.GetFill(), -1), NamedColors.Transparent, 1d, Alignment.Solid, Alignment3.Miter, false);
		if (IsBuilt())
		{
			double[] markerSizes = new double[] { MarkerSize() };
			DrawingExtensions.DrawMarkers(context.GetTarget(), context.GetBounds(), result, ValueLabelMode(), null, markerSizes, state.GetMarkerFill(), state.GetMarkerStroke(), ShadowOffset(), 1, default(Point2D));
		}
		return result;
	}

	private void SplitPoints(List<DoublePoint> points)
	{
		DoublePoint undefined = new DoublePoint(double.NaN, double.NaN);
		double limit = Threshold();
		abovePoints = new List<DoublePoint>(points.Count);
		belowPoints = new List<DoublePoint>(points.Count);
		bool previousAbove = false;
		DoublePoint? previous = null;
		foreach (DoublePoint point in points)
		{
			// A point exactly on the limit counts as above.
			bool isAbove = point.GetY() >= limit;
			// On a side change, both lists get the crossing and a NaN point. The list being left
			// gets the crossing then NaN, and the list being entered gets NaN then the crossing,
			// so each run ends and starts on the threshold. Example: previous (0,2), current
			// (2,6), limit 4 gives crossing (1,4).
			if (previous.HasValue && isAbove != previousAbove)
			{
				DoublePoint crossing = new DoublePoint(InterpolateX(previous.Value, point, limit), limit);
				abovePoints.Add(isAbove ? undefined : crossing);
				abovePoints.Add(isAbove ? crossing : undefined);
				belowPoints.Add(isAbove ? crossing : undefined);
				belowPoints.Add(isAbove ? undefined : crossing);
			}
			(isAbove ? abovePoints : belowPoints).Add(point);
			previous = point;
			previousAbove = isAbove;
		}
	}

	private List<Point2D> CreateBaseline(List<Point2D> points, double baseline)
	{
		List<Point2D> result = new List<Point2D>();
		// A NaN baseline or no points gives an empty list, so the polygon is the segment alone.
		if (double.IsNaN(baseline) || points.Count <= 0)
		{
			return result;
		}
		// The end points are mapped back to data space so y can be set to the baseline in data
		// units, then mapped to screen again. The pair is reversed when GetEnabled is true.
		DoublePoint first = InverseTransform(points[0]);
		first = new DoublePoint(first.GetX(), baseline);
		result.Add(ToScreenPoint(first));
		DoublePoint last = InverseTransform(points[points.Count - 1]);
		last = new DoublePoint(last.GetX(), baseline);
		result.Add(ToScreenPoint(last));
		if (GetEnabled())
		{
			result.Reverse();
		}
		return result;
	}

	private double InterpolateX(DoublePoint start, DoublePoint end, double y)
	{
		// Linear interpolation of x at height y. Example: start (0,2), end (2,6), y 4 gives
		// (4-2)/(6-2)*2+0 = 1.
		return (y - start.GetY()) / (end.GetY() - start.GetY()) * (end.GetX() - start.GetX()) + start.GetX();
	}
	
	/// <summary>
	/// Per-pass settings for BuildSegments: the baseline to fill toward and the fill and marker
	/// colors that FinalizeSegment reads back.
	/// </summary>
	protected sealed class SeriesRenderState : SegmentContext
	{
		private double baseline;

		private ArgbColor fill;

		private ArgbColor markerFill;

		private ArgbColor markerStroke;

		public double GetBaseline()
		{
			return baseline;
		}

		public void SetBaseline(double value)
		{
			baseline = value;
		}

		public ArgbColor GetFill()
		{
			return fill;
		}

		public void SetFill(ArgbColor value)
		{
			fill = value;
		}

		public ArgbColor GetMarkerFill()
		{
			return markerFill;
		}

		public void SetMarkerFill(ArgbColor value)
		{
			markerFill = value;
		}

		public ArgbColor GetMarkerStroke()
		{
			return markerStroke;
		}

		public void SetMarkerStroke(ArgbColor value)
		{
			markerStroke = value;
		}
	}
}
