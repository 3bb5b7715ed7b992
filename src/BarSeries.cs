/*
 * Draws a price series as candles with optional volume bars on a second axis, and supports legend
 * drawing and hit testing. Points are added in nondecreasing Start order. Finish computes the
 * smallest gap between points, and Close collects the data extents and an average volume.
 * ReadHeader binds the volume axis by name, and ReadData widens the axes with those results. Write
 * then uses the cached spacing and the lastIndex search hint to draw only the points inside the
 * visible x range.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed partial class BarSeries : ChartSeries
{
	/// <summary>
	/// Kept sorted by Start, which AddPoint enforces; Range2.FindIndex relies on that order.
	/// </summary>
	private List<Range2> points;
	/// <summary>
	/// Smallest Start gap between neighbouring points, set by Finish. It sizes candles when no
	/// explicit width is set and pads the hit-test range.
	/// </summary>
	private double minimumSpacing;
	/// <summary>
	/// Index found by the last search, reused as the starting hint for the next search; Finish
	/// resets it to 0.
	/// </summary>
	private int lastIndex;
	/// <summary>
	/// Second axis for the volume bars, found in ReadHeader by matching its key to the series name;
	/// null turns off all volume drawing.
	/// </summary>
	private Axis categoryAxis;
	private string seriesName;
	private string labelText;
	private LabelPosition3 labelPosition;
	private double barWidth;
	private double lineWidth;
	private double gapWidth;
	private Alignment fillStyle;
	private ArgbColor risingColor;
	private ArgbColor fallingColor;
	private ArgbColor borderColor;
	private bool useRisingHighlight;
	private bool useFallingHighlight;
	/// <summary>
	/// A positive value overrides the spacing-based candle width in data units; zero or less means
	/// 80% of minimumSpacing.
	/// </summary>
	private double explicitWidth;
	private double minRange;
	private double maxRange;
	private double averageHeight;

	/// <summary>
	/// Defaults: hollow rising candles (rising highlight on), filled falling candles, and a
	/// combined volume bar.
	/// </summary>
	public BarSeries()
	{
		SetRisingColor(NamedColors.DarkGreen);
		SetFallingColor(NamedColors.Red);
		SetBorderColor(NamedColors.Black);
		SetExplicitWidth(0);
		SetGapWidth(1);
		SetFillStyle(Alignment.Dash);
		SetBarWidth(1);
		SetUseFallingHighlight(false);
		SetUseRisingHighlight(true);
		SetLineWidth(0.8);
		SetLabelPosition(LabelPosition3.Combined);
		SetSeriesName(StringTable.Lookup(1353979035));
		SetLabelText(null);
		SetTitle(StringTable.Lookup(1353979016));
	}

	/// <summary>
	/// Creates the list lazily, so callers always get a list they can add to.
	/// </summary>
	public List<Range2> GetPoints()
	{
		if (points == null)
		{
			points = new List<Range2>();
		}

		return points;
	}

	public void SetPoints(List<Range2> value)
	{
		points = value;
	}

	/// <summary>
	/// The value axis is the base series' Y axis, cast to Axis.
	/// </summary>
	public Axis GetValueAxis()
	{
		return (Axis)YAxis();
	}

	public Axis GetCategoryAxis()
	{
		return categoryAxis;
	}

	private void SetCategoryAxis(Axis value)
	{
		categoryAxis = value;
	}

	public string GetSeriesName()
	{
		return seriesName;
	}

	public void SetSeriesName(string value)
	{
		seriesName = value;
	}

	public string GetLabelText()
	{
		return labelText;
	}

	public void SetLabelText(string value)
	{
		labelText = value;
	}

	public LabelPosition3 GetLabelPosition()
	{
		return labelPosition;
	}

	public void SetLabelPosition(LabelPosition3 value)
	{
		labelPosition = value;
	}

	public double GetBarWidth()
	{
		return barWidth;
	}

	public void SetBarWidth(double value)
	{
		barWidth = value;
	}

	public double GetLineWidth()
	{
		return lineWidth;
	}

	public void SetLineWidth(double value)
	{
		lineWidth = value;
	}

	public double GetGapWidth()
	{
		return gapWidth;
	}

	public void SetGapWidth(double value)
	{
		gapWidth = value;
	}

	public Alignment GetFillStyle()
	{
		return fillStyle;
	}

	public void SetFillStyle(Alignment value)
	{
		fillStyle = value;
	}

	public ArgbColor GetRisingColor()
	{
		return risingColor;
	}

	public void SetRisingColor(ArgbColor value)
	{
		risingColor = value;
	}

	public ArgbColor GetFallingColor()
	{
		return fallingColor;
	}

	public void SetFallingColor(ArgbColor value)
	{
		fallingColor = value;
	}

	public ArgbColor GetBorderColor()
	{
		return borderColor;
	}

	public void SetBorderColor(ArgbColor value)
	{
		borderColor = value;
	}

	public bool GetUseRisingHighlight()
	{
		return useRisingHighlight;
	}

	public void SetUseRisingHighlight(bool value)
	{
		useRisingHighlight = value;
	}

	public bool GetUseFallingHighlight()
	{
		return useFallingHighlight;
	}

	public void SetUseFallingHighlight(bool value)
	{
		useFallingHighlight = value;
	}

	public double GetExplicitWidth()
	{
		return explicitWidth;
	}

	public void SetExplicitWidth(double value)
	{
		explicitWidth = value;
	}

	public double GetMinRange()
	{
		return minRange;
	}

	protected void SetMinRange(double value)
	{
		minRange = value;
	}

	public double GetMaxRange()
	{
		return maxRange;
	}

	protected void SetMaxRange(double value)
	{
		maxRange = value;
	}

	public double GetAverageHeight()
	{
		return averageHeight;
	}

	protected void SetAverageHeight(double value)
	{
		averageHeight = value;
	}

	/// <summary>
	/// Start values must not decrease. An equal Start is accepted and a smaller one throws, so a
	/// list added here stays sorted for the index searches.
	/// </summary>
	public void AddPoint(Range2 item)
	{
		if (points == null)
		{
			points = new List<Range2>();
		}

		if (points.Count > 0 && points[points.Count - 1].Start > item.Start)
		{
			throw new ArgumentException(StringTable.Lookup(1353978929));
		}

		points.Add(item);
	}

	/// <summary>
	/// A negative startIndex means "start from the cached lastIndex hint", so repeated nearby
	/// lookups can begin where the last one ended.
	/// </summary>
	public int FindPointIndex(double x, int startIndex)
	{
		if (startIndex < 0)
		{
			startIndex = lastIndex;
		}

		return Range2.FindIndex(points, x, startIndex);
	}

	public override void Write(RenderContext rc)
	{
		// Swapped axes are rejected, because all geometry below assumes x is horizontal and y
		// vertical.
		if (IsSwapped())
		{
			throw new Exception(StringTable.Lookup(1353979383));
		}

		if (points == null || points.Count == 0)
		{
			return;
		}

		List<Range2> items = points;
		int count = points.Count;

		ValidateAxes();

		Bounds barClip = GetSeriesBounds(GetValueAxis());
		Bounds separatorClip = GetBarBounds();
		Bounds volumeClip = GetSeriesBounds(GetCategoryAxis());

		// Example: with minimumSpacing 1 and no explicit width, candleWidth is 0.8 data units.
		double candleWidth = GetExplicitWidth() > 0 ? GetExplicitWidth() : minimumSpacing * 0.8;

		// Screen width of one candle, less one stroke width. Example: at 100 pixels per x unit,
		// 0.8 units gives 80 pixels, minus a bar width of 1, so 79.
		double width = XAxis().Transform(items[0].Start + candleWidth) - XAxis().Transform(items[0].Start) - GetBarWidth();

		ArgbColor risingFillColor = ResolveChain(GetRisingColor(), -1);
		ArgbColor fallingFillColor = ResolveChain(GetFallingColor(), -1);

		// With highlight on, the body fill is transparent white, so only the outline shows.
		ArgbColor risingFill = GetUseRisingHighlight() ? NamedColors.TransparentWhite : risingFillColor;
		ArgbColor fallingFill = GetUseFallingHighlight() ? NamedColors.TransparentWhite : fallingFillColor;

		// Outline colours come from the base colours with their brightness scaled by the line
		// width.
		ArgbColor risingStroke = ResolveOrDefault(ColorExtensions.ScaleBrightness(GetRisingColor(), GetLineWidth()), -1);
		ArgbColor fallingStroke = ResolveOrDefault(ColorExtensions.ScaleBrightness(GetFallingColor(), GetLineWidth()), -1);

		double minimum = XAxis().GetActualMinimum();
		double maximum = XAxis().GetActualMaximum();

		// Moves the hint to the first point at the visible minimum, so the loop skips points off
		// the left edge; the break below stops at the right edge.
		lastIndex = Range2.FindIndex(items, minimum, lastIndex);

		for (int i = lastIndex; i < count; i++)
		{
			Range2 item = items[i];

			if (item.Start > maximum)
			{
				break;
			}

			if (item.IsValid())
			{
				// Mid above Stop picks the rising colours, otherwise the falling ones, including
				// when they are equal.
				ArgbColor fill = item.Mid > item.Stop ? risingFill : fallingFill;
				ArgbColor stroke = item.Mid > item.Stop ? risingStroke : fallingStroke;

				Point2D bidPoint = ToScreenPoint(item.Start, item.Bid);
				Point2D askPoint = ToScreenPoint(item.Start, item.Ask);
				Point2D stopPoint = ToScreenPoint(item.Start, item.Stop);
				Point2D midPoint = ToScreenPoint(item.Start, item.Mid);

				// Top and bottom are the larger and smaller screen y of Stop and Mid, so the body
				// spans both whichever is higher.
				Point2D top = new Point2D(stopPoint.X(), Math.Max(stopPoint.Y(), midPoint.Y()));
				Point2D bottom = new Point2D(stopPoint.X(), Math.Min(stopPoint.Y(), midPoint.Y()));

				// Two wick segments: from the Bid point to the body's bottom edge, and from its
				// top edge to the Ask point.
				DrawingExtensions.DrawSimplifiedPolyline(rc, barClip, new Point2D[] { bidPoint, bottom }, 0, stroke, GetBarWidth(), null, Alignment3.Miter, true, null, null);

				DrawingExtensions.DrawSimplifiedPolyline(rc, barClip, new Point2D[] { top, askPoint }, 0, stroke, GetBarWidth(), null, Alignment3.Miter, true, null, null);

				// Left edge of the body, half a candle width left of the point's x.
				Point2D origin = stopPoint + new Vector2(-width * 0.5, 0);

				// A body under one pixel tall is drawn as two horizontal strokes, widened by a
				// stroke width on each side, instead of a rectangle.
				if (top.Y() - bottom.Y() < 1)
				{
					Point2D left = new Point2D(origin.X() - GetBarWidth(), bottom.Y());
					Point2D right = new Point2D(origin.X() + GetBarWidth() + width, bottom.Y());

					DrawingExtensions.DrawSimplifiedPolyline(rc, barClip, new Point2D[] { left, right }, left.DistanceSquaredTo(right), stroke, GetBarWidth(), null, Alignment3.Miter, true, null, null);

					left = new Point2D(origin.X() - GetBarWidth(), top.Y());
					right = new Point2D(origin.X() + GetBarWidth() + width, top.Y());

					DrawingExtensions.DrawSimplifiedPolyline(rc, barClip, new Point2D[] { left, right }, left.DistanceSquaredTo(right), stroke, GetBarWidth(), null, Alignment3.Miter, true, null, null);
				}

				else
				{
					Bounds body = new Bounds(origin.X(), bottom.Y(), width, top.Y() - bottom.Y());

					DrawingExtensions.DrawIntersectedRect(rc, barClip, body, fill, stroke, GetBarWidth());
				}

				if (GetCategoryAxis() != null && GetLabelPosition() != LabelPosition3.None)
				{
					// Screen y of zero on the volume axis; every volume bar is measured from here.
					double zero = GetCategoryAxis().Transform(0);

					switch (GetLabelPosition())
					{
						case LabelPosition3.Combined:

							// Combined shows one bar for the net |Spread - Weight|, coloured by
							// the larger of the two. Example: Spread 30 and Weight 10 give a
							// rising bar of height 20.
							double combined = GetCategoryAxis().Transform(Math.Abs(item.Spread - item.Weight));

							ArgbColor volumeFill = item.Spread > item.Weight ? risingFill : fallingFill;

							ArgbColor volumeStroke = item.Spread > item.Weight ? risingStroke : fallingStroke;

							Bounds combinedRect = new Bounds(origin.X(), combined, width, Math.Abs(combined - zero));

							DrawingExtensions.DrawIntersectedRect(rc, volumeClip, combinedRect, volumeFill, volumeStroke, GetBarWidth());

							// continue goes to the next point and skips the stacked block below,
							// which only Stacked reaches through break.
							continue;

						case LabelPosition3.PositiveNegative:

							// Spread is drawn upward from zero and Weight downward, as -Weight, in
							// the always-filled rising and falling colours.
							double positive = GetCategoryAxis().Transform(item.Spread);

							double negative = GetCategoryAxis().Transform(-item.Weight);

							Bounds positiveRect = new Bounds(origin.X(), positive, width, Math.Abs(positive - zero));

							DrawingExtensions.DrawIntersectedRect(rc, volumeClip, positiveRect, risingFillColor, risingStroke, GetBarWidth());

							Bounds negativeRect = new Bounds(origin.X(), zero, width, Math.Abs(negative - zero));

							DrawingExtensions.DrawIntersectedRect(rc, volumeClip, negativeRect, fallingFillColor, fallingStroke, GetBarWidth());

							continue;

						case LabelPosition3.Stacked:

							break;

						default:

							continue;
					}

					// Stacked puts the larger value's bar on top of the smaller one. offset moves
					// the upper bar up by the lower bar's height. Example: zero 200, weightY 180
					// and spreadY 150 give a lower bar over 180 to 200 and an upper bar over 130
					// to 180.
					if (item.Spread > item.Weight)
					{
						double spreadY = GetCategoryAxis().Transform(item.Spread);

						double weightY = GetCategoryAxis().Transform(item.Weight);

						double offset = weightY - zero;

						Bounds lowerRect = new Bounds(origin.X(), weightY, width, Math.Abs(weightY - zero));

						DrawingExtensions.DrawIntersectedRect(rc, volumeClip, lowerRect, fallingFillColor, fallingStroke, GetBarWidth());

						Bounds upperRect = new Bounds(origin.X(), spreadY + offset, width, Math.Abs(spreadY - zero));

						DrawingExtensions.DrawIntersectedRect(rc, volumeClip, upperRect, risingFillColor, risingStroke, GetBarWidth());
					}

					else
					{
						double spreadY = GetCategoryAxis().Transform(item.Spread);

						double weightY = GetCategoryAxis().Transform(item.Weight);

						double offset = spreadY - zero;

						Bounds lowerRect = new Bounds(origin.X(), spreadY, width, Math.Abs(spreadY - zero));

						DrawingExtensions.DrawIntersectedRect(rc, volumeClip, lowerRect, risingFillColor, risingStroke, GetBarWidth());

						Bounds upperRect = new Bounds(origin.X(), weightY + offset, width, Math.Abs(weightY - zero));

						DrawingExtensions.DrawIntersectedRect(rc, volumeClip, upperRect, fallingFillColor, fallingStroke, GetBarWidth());
					}
				}
			}
		}

		// Decorations after all candles: a dashed separator across the middle of the band between
		// the two axes, and a goldenrod zero line in PositiveNegative mode. Both use the gap width
		// and the fill style's dash pattern.
		if (GetGapWidth() > 0 && GetFillStyle() != Alignment.Hidden)
		{
			if (GetLabelPosition() != LabelPosition3.None)
			{
				double separatorY = (separatorClip.Top() + separatorClip.Bottom()) / 2;

				DrawingExtensions.DrawSimplifiedPolyline(rc, separatorClip, new Point2D[] { new Point2D(separatorClip.Left(), separatorY), new Point2D(separatorClip.Right(), separatorY) }, 0, GetBorderColor(), GetGapWidth(), DashPatterns.GetDashArray(GetFillStyle()), Alignment3.Miter, true, null, null);
			}

			if (GetCategoryAxis() != null && GetLabelPosition() == LabelPosition3.PositiveNegative)
			{
				double zeroY = GetCategoryAxis().Transform(0);

				DrawingExtensions.DrawSimplifiedPolyline(rc, volumeClip, new Point2D[] { new Point2D(volumeClip.Left(), zeroY), new Point2D(volumeClip.Right(), zeroY) }, 0, NamedColors.Goldenrod, GetGapWidth(), DashPatterns.GetDashArray(GetFillStyle()), Alignment3.Miter, true, null, null);
			}
		}
	}

	/// <summary>
	/// Legend glyph: a vertical wick through the box centre and a body from 30% to 70% of the box
	/// height. The body is as wide as one candle on the x axis, capped at the box width, and
	/// nothing is drawn when the bar width is zero or less.
	/// </summary>
	public override void WriteWith(RenderContext rc, Bounds legendBox)
	{
		double middleX = (legendBox.Left() + legendBox.Right()) / 2;

		double closeY = legendBox.Bottom() + (legendBox.Top() - legendBox.Bottom()) * 0.7;

		double openY = legendBox.Bottom() + (legendBox.Top() - legendBox.Bottom()) * 0.3;

		double[] dashArray = DashPatterns.GetDashArray(Alignment.Solid);

		double candleWidth = GetExplicitWidth() > 0 ? GetExplicitWidth() : minimumSpacing * 0.8;

		ArgbColor fill = ResolveChain(GetRisingColor(), -1);

		ArgbColor stroke = ResolveOrDefault(ColorExtensions.ScaleBrightness(GetRisingColor(), 0.7), -1);

		double width = Math.Min(legendBox.Width(), XAxis().Transform(points[0].Start + candleWidth) - XAxis().Transform(points[0].Start));

		if (GetBarWidth() > 0)
		{
			rc.DrawPoints(new Point2D[] { new Point2D(middleX, legendBox.Bottom()), new Point2D(middleX, legendBox.Top()) }, stroke, GetBarWidth(), dashArray, Alignment3.Miter, true);

			DrawingExtensions.DrawRectangleOutline(rc, new Bounds(middleX - width * 0.5, openY, width, closeY - openY), fill, stroke, GetBarWidth());
		}
	}

	/// <summary>
	/// Returns null when an axis is missing, interpolation is asked for, there are no points, or
	/// the probe x lies more than minimumSpacing beyond the first or last Start.
	/// </summary>
	public override HitResult FindCandidate(Point2D point, bool interpolate)
	{
		HitTestState state = new HitTestState();

		if ((XAxis() == null || YAxis() == null) || interpolate || points.Count == 0)
		{
			return null;
		}

		int count = points.Count;

		state.ProbePoint = InverseTransform(point);

		double x = state.ProbePoint.GetX();

		if (x > points[count - 1].Start + minimumSpacing)
		{
			return null;
		}

		if (x < points[0].Start - minimumSpacing)
		{
			return null;
		}

		// Compares the found point with its right-hand neighbour by x distance only, and on a tie
		// keeps the left one.
		int index = Range2.FindIndex(points, x, lastIndex);

		int next = index + 1 < points.Count ? index + 1 : index;

		Func<Range2, double> distance = new Func<Range2, double>(state.DistanceTo);

		int nearest = distance(points[index]) <= distance(points[next]) ? index : next;

		Range2 item = points[nearest];

		// The hit is reported at the point's Start and Mid values.
		DoublePoint dataPoint = new DoublePoint(item.Start, item.Mid);

		HitResult result = new HitResult();

		result.SetSeries(this);

		result.SetDataPoint(dataPoint);

		result.SetPosition(ToScreenPoint(dataPoint));

		result.SetItem(item);

		result.SetIndex(nearest);

		// Fills the title template with seven formatted values: Start on the x axis, then Bid,
		// Ask, Stop, Mid, Spread and Weight on the y axis.
		result.SetText(FormatHelpers.FormatTemplate(GetCulture(), GetTitle(), item, new object[] { XAxis().FormatValue(item.Start), YAxis().FormatValue(item.Bid), YAxis().FormatValue(item.Ask), YAxis().FormatValue(item.Stop), YAxis().FormatValue(item.Mid), YAxis().FormatValue(item.Spread), YAxis().FormatValue(item.Weight) }));

		return result;
	}

	protected internal override void Finish()
	{
		base.Finish();

		lastIndex = 0;

		List<Range2> items = GetPoints();

		int count = items.Count;

		// Example: Start values 0, 2 and 3 give a spacing of 1. A negative gap means the points
		// are out of order and throws.
		minimumSpacing = double.MaxValue;

		for (int i = 1; i < count; i++)
		{
			minimumSpacing = Math.Min(minimumSpacing, items[i].Start - items[i - 1].Start);

			if (minimumSpacing < 0)
			{
				throw new ArgumentException(StringTable.Lookup(1353979250));
			}
		}

		// With zero or one point the loop never runs, so the spacing would stay at MaxValue; 1 is
		// used instead.
		if (count <= 1)
		{
			minimumSpacing = 1;
		}
	}

	protected internal override void ReadHeader()
	{
		// The volume axis is the first host axis whose key equals the series name; there may be
		// none.
		SetCategoryAxis((Axis)GetHost().GetAxes().FirstOrDefault(MatchesSeriesName));

		SetYAxisKey(GetLabelText());

		base.ReadHeader();
	}

	protected internal override void ReadData()
	{
		XAxis().Include(MaxX());

		XAxis().Include(MinX());

		YAxis().Include(MaxY());

		YAxis().Include(MinY());

		if (GetCategoryAxis() == null)
		{
			return;
		}

		double minimum = GetMinRange();

		double maximum = GetMaxRange();

		double average = GetAverageHeight();

		// The volume range is built from the average and a quarter of the full span. Example:
		// range -40 to 60 with average 20 gives quarter 25. Stacked then uses 0 to 45,
		// PositiveNegative -32.5 to 32.5, and other modes 0 to 32.5.
		double quarter = (maximum - minimum) / 4;

		switch (GetLabelPosition())
		{
			case LabelPosition3.Stacked:
				maximum = average + quarter;
				minimum = 0;
				break;

			case LabelPosition3.PositiveNegative:
				minimum = -(average + quarter / 2);
				maximum = average + quarter / 2;
				break;

			default:
				maximum = average + quarter / 2;
				minimum = 0;
				break;
		}

		// The range is then clamped to the axis's filter limits before the axis is widened.
		minimum = Math.Max(GetCategoryAxis().GetFilterMinValue(), minimum);

		maximum = Math.Min(GetCategoryAxis().GetFilterMaxValue(), maximum);

		GetCategoryAxis().Include(minimum);

		GetCategoryAxis().Include(maximum);
	}

	protected internal override void Close()
	{
		base.Close();

		double minStart = double.MaxValue;
		double maxStart = double.MinValue;
		double minAsk = double.MaxValue;
		double maxBid = double.MinValue;
		double minVolume = double.MaxValue;
		double maxVolume = double.MinValue;

		double count, total;
		count = 0;
		total = 0;

		// Only valid points count. count adds one for each positive Spread and one for each
		// positive Weight, but total adds both values always. Example: (10, 0) and (4, 6) give
		// count 3, total 20 and an average of about 6.67.
		foreach (Range2 item in GetPoints())
		{
			if (item.IsValid())
			{
				if (item.Weight > 0)
				{
					count++;
				}

				if (item.Spread > 0)
				{
					count++;
				}

				total += item.Spread;
				total += item.Weight;

				minStart = Math.Min(minStart, item.Start);
				maxStart = Math.Max(maxStart, item.Start);
				minAsk = Math.Min(minAsk, item.Ask);
				maxBid = Math.Max(maxBid, item.Bid);
				// The volume extents run from the most negative -Weight to the largest Spread,
				// matching the PositiveNegative layout.
				minVolume = Math.Min(minVolume, -item.Weight);
				maxVolume = Math.Max(maxVolume, item.Spread);
			}
		}

		MaxX(Math.Max(XAxis().GetFilterMinValue(), minStart));

		MinX(Math.Min(XAxis().GetFilterMaxValue(), maxStart));

		MaxY(Math.Max(YAxis().GetFilterMinValue(), minAsk));

		MinY(Math.Min(YAxis().GetFilterMaxValue(), maxBid));

		SetMinRange(minVolume);

		SetMaxRange(maxVolume);

		// When no Spread or Weight is positive, count is zero and this division yields NaN or
		// infinity.
		SetAverageHeight(total / count);
	}

	/// <summary>
	/// Clip rectangle spanning the x axis horizontally and the given axis vertically. Min and max
	/// make it correct whichever way either axis runs on screen; a null element gives an empty
	/// default rectangle.
	/// </summary>
	protected Bounds GetSeriesBounds(Element3 element)
	{
		if (element == null)
		{
			return default(Bounds);
		}

		double left = Math.Min(XAxis().GetScreenMin().X(), XAxis().GetScreenMax().X());

		double top = Math.Min(element.GetScreenMin().Y(), element.GetScreenMax().Y());

		double right = Math.Max(XAxis().GetScreenMin().X(), XAxis().GetScreenMax().X());

		double bottom = Math.Max(element.GetScreenMin().Y(), element.GetScreenMax().Y());

		return new Bounds(left, top, right - left, bottom - top);
	}

	/// <summary>
	/// Band between the value axis and the volume axis. Its vertical edges are chosen by which axis
	/// lies above the other on screen, and Write centres the separator line in it.
	/// </summary>
	protected Bounds GetBarBounds()
	{
		if (GetCategoryAxis() == null)
		{
			return default(Bounds);
		}

		double left = Math.Min(XAxis().GetScreenMin().X(), XAxis().GetScreenMax().X());

		double right = Math.Max(XAxis().GetScreenMin().X(), XAxis().GetScreenMax().X());

		double top;

		double bottom;

		if (GetCategoryAxis().GetScreenMax().Y() < GetValueAxis().GetScreenMin().Y())
		{
			top = GetValueAxis().GetScreenMin().Y();

			bottom = GetCategoryAxis().GetScreenMax().Y();
		}

		else
		{
			top = GetCategoryAxis().GetScreenMin().Y();

			bottom = GetValueAxis().GetScreenMax().Y();
		}

		return new Bounds(left, bottom, right - left, top - bottom);
	}

	private bool MatchesSeriesName(Element3 element)
	{
		return element.GetKey() == GetSeriesName();
	}

	private sealed partial class HitTestState
	{
		public DoublePoint ProbePoint;

		/// <summary>How far the item lies from the probe along x.</summary>
		public double DistanceTo(Range2 item)
		{
			return Math.Abs(item.Start - ProbePoint.GetX());
		}
	}
}
