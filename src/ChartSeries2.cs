/*
 * Renders a data series as a polyline on a chart. Write clips to the plot area, splits the actual
 * points into runs of valid points and draws each run, then draws optional per-point labels, and
 * after lifting the clip an optional end label. Runs can be joined by dashed gap lines, passed
 * through PointTransform, and smoothed by Smoother before DrawShadow draws the polyline and
 * markers are added. Close builds the smoothed samples and takes the data range from them,
 * FindCandidate hit-tests against those samples, and Reset2 pulls default colors and the line
 * format from the host for styles left white or Automatic.
 */
#pragma warning disable 1591

using System;
using System.Collections.Generic;
using System.Linq;

internal partial class ChartSeries2 : Grid
{
	private List<Point2D> _ShadowBuffer;//reused between renders to avoid reallocating
	/// <summary>
	/// Screen points of the run being drawn; DrawSegments clears it after every run, so each run
	/// starts empty.
	/// </summary>
	private List<Point2D> _SegmentBuffer;
	private List<Point2D> _TransformedBuffer;
	private ArgbColor _DefaultLineColor;
	private ArgbColor _DefaultHighlightColor;
	private Alignment _DefaultFormat;
	/// <summary>
	/// Filled by SmoothSamples during Close; FindCandidate hit-tests against it and Close takes the
	/// axis range from it.
	/// </summary>
	private List<DoublePoint> _SmoothedSamples;
	private ArgbColor _LineStyle;
	private ArgbColor _MarkerStyle;
	private Alignment _TextFormat;
	private double _LineThickness;
	private double[] _DashPattern;
	/// <summary>
	/// Called with the current run's screen points and an emptied output list, and the output list
	/// is drawn in place of the run.
	/// </summary>
	private Action<List<Point2D>, List<Point2D>> _PointTransform;
	private string _LabelTemplate;
	private double _LabelOffset;
	private Alignment3 _LabelAlignment;
	private Alignment _FallbackFormat;
	private EndLabelMode _ArrowMode;
	private ArgbColor _HighlightStyle;
	private Point2D[] _ControlPoints;
	private int _LabelIndex;
	private double _MarkerSize;
	private ArgbColor _ShadowStyle;
	private double _ShadowOffset;
	private LabelPosition2 _ValueLabelMode;
	private double _SmoothingTolerance;
	private CurveBase _Smoother;
	/// <summary>
	/// Passed to DrawPoints and DrawSimplifiedPolyline next to the line color and dash array; zero
	/// turns off interpolated hit-testing, and anything not above zero skips DrawShadow.
	/// </summary>
	private double _BaselineValue;

	/// <summary>
	/// Sets defaults; the sample list starts empty so FindCandidate and Close can read it before
	/// any smoothing has run.
	/// </summary>
	public ChartSeries2()
	{
		BaselineValue (2d);
		LabelAlignment (Alignment3.Far);
		FallbackFormat (Alignment.Automatic);
		LineStyle (NamedColors.NearTransparentBlack);
		MarkerStyle (NamedColors.Transparent);
		HighlightStyle (NamedColors.NearTransparentBlack);
		ShadowStyle (NamedColors.NearTransparentBlack);
		LabelIndex (0);
		MarkerSize (3d);
		ShadowOffset (1d);
		ValueLabelMode (LabelPosition2.None);
		SmoothingTolerance (2d);
		CanInterpolate (true);
		LabelOffset (6d);
		_SmoothedSamples = new List<DoublePoint> ();
	}

	public ArgbColor LineStyle()
	{
		return _LineStyle;
	}

	public void LineStyle(ArgbColor value)
	{
		_LineStyle = value;
	}

	public ArgbColor MarkerStyle()
	{
		return _MarkerStyle;
	}

	public void MarkerStyle(ArgbColor value)
	{
		_MarkerStyle = value;
	}

	public Alignment TextFormat()
	{
		return _TextFormat;
	}

	public void TextFormat(Alignment value)
	{
		_TextFormat = value;
	}

	public double LineThickness()
	{
		return _LineThickness;
	}

	public void LineThickness(double value)
	{
		_LineThickness = value;
	}

	public double[] DashPattern()
	{
		return _DashPattern;
	}

	public void DashPattern(double[] value)
	{
		_DashPattern = value;
	}

	public Action<List<Point2D>, List<Point2D>> PointTransform()
	{
		return _PointTransform;
	}

	public void PointTransform(Action<List<Point2D>, List<Point2D>> value)
	{
		_PointTransform = value;
	}

	public string LabelTemplate()
	{
		return _LabelTemplate;
	}

	public void LabelTemplate(string value)
	{
		_LabelTemplate = value;
	}

	public double LabelOffset()
	{
		return _LabelOffset;
	}

	public void LabelOffset(double value)
	{
		_LabelOffset = value;
	}

	public Alignment3 LabelAlignment()
	{
		return _LabelAlignment;
	}

	public void LabelAlignment(Alignment3 value)
	{
		_LabelAlignment = value;
	}

	public Alignment FallbackFormat()
	{
		return _FallbackFormat;
	}

	public void FallbackFormat(Alignment value)
	{
		_FallbackFormat = value;
	}

	public EndLabelMode ArrowMode()
	{
		return _ArrowMode;
	}

	public void ArrowMode(EndLabelMode value)
	{
		_ArrowMode = value;
	}

	public ArgbColor HighlightStyle()
	{
		return _HighlightStyle;
	}

	public void HighlightStyle(ArgbColor value)
	{
		_HighlightStyle = value;
	}

	public Point2D[] ControlPoints()
	{
		return _ControlPoints;
	}

	public void ControlPoints(Point2D[] value)
	{
		_ControlPoints = value;
	}

	public int LabelIndex()
	{
		return _LabelIndex;
	}

	public void LabelIndex(int value)
	{
		_LabelIndex = value;
	}

	public double MarkerSize()
	{
		return _MarkerSize;
	}

	public void MarkerSize(double value)
	{
		_MarkerSize = value;
	}

	public ArgbColor ShadowStyle()
	{
		return _ShadowStyle;
	}

	public void ShadowStyle(ArgbColor value)
	{
		_ShadowStyle = value;
	}

	public double ShadowOffset()
	{
		return _ShadowOffset;
	}

	public void ShadowOffset(double value)
	{
		_ShadowOffset = value;
	}

	public LabelPosition2 ValueLabelMode()
	{
		return _ValueLabelMode;
	}

	public void ValueLabelMode(LabelPosition2 value)
	{
		_ValueLabelMode = value;
	}

	public double SmoothingTolerance()
	{
		return _SmoothingTolerance;
	}

	public void SmoothingTolerance(double value)
	{
		_SmoothingTolerance = value;
	}

	public CurveBase Smoother()
	{
		return _Smoother;
	}

	public void Smoother(CurveBase value)
	{
		_Smoother = value;
	}

	public double BaselineValue()
	{
		return _BaselineValue;
	}

	public void BaselineValue(double value)
	{
		_BaselineValue = value;
	}

	/// <summary>
	/// ReplaceIfWhite swaps in _DefaultLineColor, which Reset2 fills from the host only when
	/// LineStyle is white.
	/// </summary>
	public ArgbColor ResolveLineStyle()
	{
		return LineStyle ().ReplaceIfWhite (_DefaultLineColor);
	}

	public ArgbColor ResolveHighlightStyle()
	{
		return HighlightStyle ().ReplaceIfWhite (_DefaultHighlightColor);
	}

	/// <summary>
	/// Automatic defers to the host's line format that Reset2 cached; any other value is used as
	/// set.
	/// </summary>
	protected Alignment ResolveDefaultFormat()
	{
		if (FallbackFormat () == Alignment.Automatic)
			return _DefaultFormat;
		return FallbackFormat ();
	}

	protected double[] ResolveDashPattern()
	{
		// An explicit DashPattern wins; otherwise the dashes follow the resolved default format.
		return DashPattern () ?? DashPatterns.GetDashArray (ResolveDefaultFormat ());
	}

	protected List<DoublePoint> SmoothedSamples()
	{
		return _SmoothedSamples;
	}

	public override HitResult FindCandidate(Point2D point, bool interpolate)
	{
		// Interpolated hits need a visible line, a nonzero BaselineValue and CanInterpolate;
		// failing any of these returns null instead of falling back to the base search.
		if (interpolate)
		{
			if (ResolveLineStyle ().IsTransparent () || BaselineValue ().Equals (0d))
				return null;
			if (!CanInterpolate ())
				return null;
		}

		// With a smoother the hit comes from the smoothed samples rather than the raw points, and
		// its text is filled from the title template with the label, axis titles (string-table
		// fallbacks when untitled) and the formatted X and Y.
		if (interpolate && Smoother () != null)
		{
			HitResult result = GetNearestInterpolatedPoint (SmoothedSamples (), point);
			if (result != null)
			{
				result.SetText (FormatHelpers.FormatTemplate (GetCulture (), GetTitle (), result.GetItem (), new object[]
				{
					GetLabel (),
					XAxis ().Title () ?? StringTable.Lookup (1354098691),
					XAxis ().FormatValue (result.GetDataPoint ().GetX ()),
					YAxis ().Title () ?? StringTable.Lookup (1354099195),
					YAxis ().FormatValue (result.GetDataPoint ().GetY ())
				}));
			}
			return result;
		}

		// Without interpolation or without a smoother the base search applies unchanged.
		return base.FindCandidate (point, interpolate);
	}

	public override void Write(RenderContext rc)
	{
		List<DoublePoint> points = GetActualPoints ();
		// Nothing is drawn for a missing or empty point list, which also lets DrawEndCaps index
		// the first and last point without checks.
		if (points == null || points.Count == 0)
			return;

		ValidateAxes ();
		Bounds clip = CreateSegment ();
		// The clip set here covers the line runs and point labels; it is reset before the end
		// label so that label can sit beyond the plot edge.
		rc.CanDraw (clip);
		DrawSegments (rc, clip, points);
		if (LabelTemplate () != null)
			DrawPointLabels (rc, clip);
		rc.ResetClip ();
		if (ArrowMode () != EndLabelMode.None && !string.IsNullOrEmpty (GetLabel ()))
			DrawEndCaps (rc, clip);
	}

	public override void WriteWith(RenderContext rc, Bounds legendBox)
	{
		// The legend sample is a horizontal line across the middle of the box with one marker at
		// its center.
		double xmid = (legendBox.Left () + legendBox.Right ()) / 2d;
		double ymid = (legendBox.Bottom () + legendBox.Top ()) / 2d;
		Point2D[] line = new Point2D[] { new Point2D (legendBox.Left (), ymid), new Point2D (legendBox.Right (), ymid) };
		rc.DrawPoints (line, ResolveOrDefault (ResolveLineStyle (), -1), BaselineValue (), ResolveDashPattern (), Alignment3.Near, false);
		Point2D center = new Point2D (xmid, ymid);
		DrawingExtensions.DrawMarker (rc, legendBox, center, ValueLabelMode (), ControlPoints (), MarkerSize (), ResolveHighlightStyle (), ShadowStyle (), ShadowOffset ());
	}

	/// <summary>
	/// Refreshes the cached defaults from the host, each only when the matching setting asks for
	/// it; a white highlight borrows the line color, or the host default when the line is white
	/// too.
	/// </summary>
	protected internal override void Reset2()
	{
		if (FallbackFormat () == Alignment.Automatic)
			_DefaultFormat = GetHost ().GetDefaultLineStyle ();

		if (LineStyle ().IsWhite ())
			_DefaultLineColor = GetHost ().GetDefaultColor ();

		if (HighlightStyle ().IsWhite ())
			_DefaultHighlightColor = LineStyle ().IsWhite () ? _DefaultLineColor : LineStyle ();
	}

	protected internal override void Close()
	{
		// base.Close runs first so MinX..MaxY hold the raw range that SmoothSamples uses for its
		// tolerance.
		if (Smoother () != null)
		{
			base.Close ();
			SmoothSamples ();
			// With no spline samples, or none with a defined X or Y, the range stays as base.Refresh
			// set it. NaN coordinates are filtered before Min and Max.
			if (SmoothedSamples ().Count == 0 || SmoothedSamples ().All (p => double.IsNaN (p.GetX ())) || SmoothedSamples ().All (p => double.IsNaN (p.GetY ())))
				return;

			// The range set by base.Close is replaced by the extremes of the smoothed samples.
			MinX (SmoothedSamples ().Where (p => !double.IsNaN (p.GetX ())).Min (p => p.GetX ()));
			MinY (SmoothedSamples ().Where (p => !double.IsNaN (p.GetY ())).Min (p => p.GetY ()));
			MaxX (SmoothedSamples ().Where (p => !double.IsNaN (p.GetX ())).Max (p => p.GetX ()));
			MaxY (SmoothedSamples ().Where (p => !double.IsNaN (p.GetY ())).Max (p => p.GetY ()));
			return;
		}

		base.Close ();
	}

	protected void DrawSegments(RenderContext rc, Bounds clip, IList<DoublePoint> points)
	{
		Point2D? lastValidPoint = null;
		// Gap lines between runs are drawn only with a positive LineThickness and a TextFormat
		// other than None, using that format's dashes.
		bool drawBrokenLines = LineThickness () > 0d && TextFormat () != Alignment.None;
		double[] brokenDashes = drawBrokenLines ? DashPatterns.GetDashArray (TextFormat ()) : null;
		List<Point2D> brokenSegments = drawBrokenLines ? new List<Point2D> (2) : null;

		if (_SegmentBuffer == null)
			_SegmentBuffer = new List<Point2D> (points.Count);

		int startIndex = 0;
		// With X not sorted there is no cut-off, so every point is scanned.
		double xmax = double.MaxValue;
		if (IsXMonotonic ())
		{
			double xmin = XAxis ().GetActualMinimum ();
			xmax = XAxis ().GetActualMaximum ();
			// For X-sorted data the scan starts at the first point near the visible X minimum,
			// found with the cached start index as a hint and stored back for the next render.
			SetWindowStartIndex (FindWindowStartIndex (points, p => p.GetX (), xmin, GetWindowStartIndex ()));
			startIndex = GetWindowStartIndex ();
		}

		for (int i = startIndex; i < points.Count; i++)
		{
			// CollectSegment leaves i on the point that ended the run, so the loop's increment
			// skips it; a false result means no further valid point within range.
			if (!CollectSegment (points, ref i, ref lastValidPoint, xmax, brokenSegments, _SegmentBuffer))
				break;

			if (drawBrokenLines)
			{
				if (brokenSegments.Count > 0)
				{
					ArgbColor markerStyle = MarkerStyle ();
					// Gap lines use MarkerStyle unless it is white, in which case they take the
					// resolved line color.
					ArgbColor brokenColor = markerStyle.IsWhite () ? ResolveLineStyle () : MarkerStyle ();
					DrawingExtensions.DrawFilteredSegments (rc, clip, brokenSegments, brokenColor, LineThickness (), brokenDashes, LabelAlignment (), false);
					brokenSegments.Clear ();
				}
			}
			else
				lastValidPoint = null;

			if (PointTransform () != null)
			{
				if (_TransformedBuffer == null)
					_TransformedBuffer = new List<Point2D> (_SegmentBuffer.Count);
				else
					_TransformedBuffer.Clear ();

				PointTransform ().Invoke (_SegmentBuffer, _TransformedBuffer);
				DrawSeriesLine (rc, clip, _TransformedBuffer);
			}
			else
				DrawSeriesLine (rc, clip, _SegmentBuffer);

			_SegmentBuffer.Clear ();
		}
	}

	/// <summary>
	/// Skips invalid points to the next valid one, records a gap pair from the previous run's end,
	/// then adds consecutive valid points. One point past xmax is kept so the line reaches the
	/// edge: with xmax 10 and X 8, 9, 11, 12 the run holds 8, 9, 11 and stops at 12.
	/// </summary>
	protected bool CollectSegment(IList<DoublePoint> points, ref int index, ref Point2D? lastValidPoint, double xmax, List<Point2D> brokenSegments, List<Point2D> segment)
	{
		DoublePoint current = default (DoublePoint);
		bool found = false;

		while (index < points.Count)
		{
			current = points[index];
			// Before a run starts, any point past xmax ends the scan.
			if (current.GetX () > xmax)
				return false;

			found = IsValidPoint (current);
			if (found)
				break;

			index = index + 1;
		}

		if (!found)
			return false;

		Point2D screenPoint = ToScreenPoint (current);
		if (lastValidPoint.HasValue)
		{
			brokenSegments.Add (lastValidPoint.Value);
			brokenSegments.Add (screenPoint);
		}

		segment.Add (screenPoint);

		int beyondRange = 0;
		index = index + 1;
		while (index < points.Count)
		{
			current = points[index];
			beyondRange += current.GetX () > xmax ? 1 : 0;
			if (beyondRange > 1 || !IsValidPoint (current))
				break;

			screenPoint = ToScreenPoint (current);
			segment.Add (screenPoint);
			index = index + 1;
		}

		// The run's last screen point becomes the start of the next gap line.
		lastValidPoint = screenPoint;
		return true;
	}

	protected void DrawPointLabels(RenderContext rc, Bounds clip)
	{
		// The index counts every point, valid or not, so GetItem receives the point's position in
		// the full list.
		int index = -1;
		foreach (DoublePoint point in GetActualPoints ())
		{
			index++;
			if (!IsValidPoint (point))
				continue;

			// Labels sit LabelOffset units off the point on Y and are skipped when that spot falls
			// outside the clip.
			Point2D position = ToScreenPoint (point) + new Vector2 (0d, -LabelOffset ());
			if (clip.Contains (position))
			{
				object item = GetItem (index);
				string text = FormatHelpers.FormatTemplate (GetCulture (), LabelTemplate (), item, new object[] { point.GetX (), point.GetY () });
				DrawingExtensions.DrawLabel (rc, clip, position, text, CreateStyle (), ResolveFormat (), ResolveNumericValue (), GetWidth (), 0d, HorizontalAlign.Center, VerticalAlign.Bottom, default (LabelStyle?));
			}
		}
	}

	protected void DrawEndCaps(RenderContext rc, Bounds clip)
	{
		double dx = 4d;
		DoublePoint point;
		HorizontalAlign horizontalAlignment;
		VerticalAlign verticalAlignment = VerticalAlign.Middle;

		// Start labels the first point with the text right-aligned 4 units before it; End labels
		// the last point left-aligned 4 units after it; Orientate then adapts the alignment and
		// offset to the chart's orientation.
		switch (ArrowMode ())
		{
		case EndLabelMode.Start:
			point = GetActualPoints ()[0];
			horizontalAlignment = HorizontalAlign.Right;
			dx = -dx;
			break;
		case EndLabelMode.End:
			point = GetActualPoints ()[GetActualPoints ().Count - 1];
			horizontalAlignment = HorizontalAlign.Left;
			break;
		case EndLabelMode.None:
			return;
		default:
			throw new ArgumentOutOfRangeException ();
		}

		Orientate (ref horizontalAlignment, ref verticalAlignment);
		Point2D position = ToScreenPoint (point) + Orientate (new Vector2 (dx, 0d));
		DrawingExtensions.DrawLabel (rc, clip, position, GetLabel (), CreateStyle (), ResolveFormat (), ResolveNumericValue (), GetWidth (), 0d, horizontalAlignment, verticalAlignment, default (LabelStyle?));
	}

	protected virtual void DrawSeriesLine(RenderContext rc, Bounds clip, IList<Point2D> points)
	{
		IList<Point2D> pointsToRender = points;
		// The smoother works on a copy simplified with SmoothingTolerance and is built with a
		// fixed 0.25; markers still use the unsmoothed points.
		if (Smoother () != null)
		{
			IList<Point2D> reduced = Geometry.Simplify (points, SmoothingTolerance ());
			pointsToRender = Smoother ().BuildCurve (reduced, false, 0.25);
		}

		if (BaselineValue () > 0d && ResolveDefaultFormat () != Alignment.None)
			DrawShadow (rc, clip, pointsToRender);

		if (ValueLabelMode () != LabelPosition2.None)
		{
			Point2D markerOffset;
			// A LabelIndex of zero or less gives no marker offset; otherwise the offset is the
			// screen position of (MinX, MinY).
			if (LabelIndex () <= 0)
				markerOffset = default (Point2D);
			else
				markerOffset = ToScreenPoint (MinX (), MinY ());

			DrawingExtensions.DrawMarkers (rc, clip, points, ValueLabelMode (), ControlPoints (), new double[] { MarkerSize () }, ResolveHighlightStyle (), ShadowStyle (), ShadowOffset (), LabelIndex (), markerOffset);
		}
	}

	protected virtual void DrawShadow(RenderContext rc, Bounds clip, IList<Point2D> points)
	{
		double[] dashes = ResolveDashPattern ();
		if (_ShadowBuffer == null)
			_ShadowBuffer = new List<Point2D> (points.Count);

		// The simplification tolerance is passed squared, so the default of 2 gives 4.
		DrawingExtensions.DrawSimplifiedPolyline (rc, clip, points, SmoothingTolerance () * SmoothingTolerance (), ResolveOrDefault (ResolveLineStyle (), -1), BaselineValue (), dashes, LabelAlignment (), false, _ShadowBuffer, null);
	}

	protected virtual void SmoothSamples()
	{
		// Sampling tolerance is the larger of the X and Y spans over 200: X 0..100 and Y 0..50
		// give 0.5.
		double tolerance = Math.Abs (Math.Max (MaxX () - MinX (), MaxY () - MinY ()) / 200d);
		_SmoothedSamples = Smoother ().BuildCurve (GetActualPoints (), false, tolerance);
	}

	protected sealed partial class PointPair
	{
		/// <summary>
		/// Both values are set only through the constructor, since the setters are private.
		/// </summary>
		private DoublePoint _First;
		private DoublePoint _Second;

		public PointPair(DoublePoint first, DoublePoint second)
		{
			First (first);
			Second (second);
		}

		public DoublePoint First()
		{
			return _First;
		}

		private void First(DoublePoint value)
		{
			_First = value;
		}

		public DoublePoint Second()
		{
			return _Second;
		}

		private void Second(DoublePoint value)
		{
			_Second = value;
		}
	}
}
