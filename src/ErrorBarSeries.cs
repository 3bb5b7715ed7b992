/*
 * Draws error bars: each point's first and second parameters are the full horizontal and vertical
 * error widths around its (first, second) position. Write collects every bar into one point list
 * that a single DrawFilteredSegments call draws. InitializeBindings fills the points from source
 * records through CreateDataPoint. The constructor's defaults are black, cap size 1, offset 4 and
 * tolerance 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed partial class ErrorBarSeries : DataSeries<DataPoint>
{
	public ErrorBarSeries()
	{
		Brush(NamedColors.Black);
		CapSize(1.0);
		Offset(4.0);
		Tolerance(0.0);
	}

	public string Label()
	{
		return label;
	}

	public void Label(string value)
	{
		label = value;
	}

	public string Caption()
	{
		return caption;
	}

	public void Caption(string value)
	{
		caption = value;
	}

	public ArgbColor Brush()
	{
		return brush;
	}

	public void Brush(ArgbColor value)
	{
		brush = value;
	}

	public double Offset()
	{
		return offset;
	}

	public void Offset(double value)
	{
		offset = value;
	}

	public double CapSize()
	{
		return capSize;
	}

	public void CapSize(double value)
	{
		capSize = value;
	}

	public double Tolerance()
	{
		return tolerance;
	}

	public void Tolerance(double value)
	{
		tolerance = value;
	}

	public override void Write(RenderContext rc)
	{
		base.Write(rc);
		List<DataPoint> list = ActualPointsList;
		if (list == null || list.Count == 0)
		{
			return;
		}
		Bounds clipBounds = CreateSegment();
		List<Point2D> segments = new List<Point2D>();
		foreach (DataPoint item in list)
		{
			if (item == null)
			{
				continue;
			}
			// Caps run across the bar, so the horizontal bar gets vertical cap vectors and the
			// vertical bar gets horizontal ones. Each cap reaches Offset to either side, giving a
			// cap twice Offset long before Orientate.
			Vector2 verticalCap = Orientate(new Vector2(0.0, Offset()));
			Vector2 horizontalCap = Orientate(new Vector2(Offset(), 0.0));
			// A parameter of zero, a negative one or NaN fails this test, so that direction gets
			// no bar.
			if (item.GetFirstParameter() > 0.0)
			{
				Point2D left = ToScreenPoint(item.GetFirst() - item.GetFirstParameter() * 0.5, item.GetSecond());
				Point2D right = ToScreenPoint(item.GetFirst() + item.GetFirstParameter() * 0.5, item.GetSecond());
				// A bar is dropped unless its screen length is above CapSize times Tolerance. With
				// the defaults 1 and 0 the threshold is 0, so only zero-length bars are skipped.
				if (right.DistanceTo(left) > CapSize() * Tolerance())
				{
					// Each bar adds six points as three start-end pairs: the bar, then the cap at
					// each end.
					segments.Add(left);
					segments.Add(right);
					segments.Add(left - verticalCap);
					segments.Add(left + verticalCap);
					segments.Add(right - verticalCap);
					segments.Add(right + verticalCap);
				}
			}
			if (item.GetSecondParameter() > 0.0)
			{
				Point2D lower = ToScreenPoint(item.GetFirst(), item.GetSecond() - item.GetSecondParameter() * 0.5);
				Point2D upper = ToScreenPoint(item.GetFirst(), item.GetSecond() + item.GetSecondParameter() * 0.5);
				if (lower.DistanceTo(upper) > CapSize() * Tolerance())
				{
					segments.Add(lower);
					segments.Add(upper);
					segments.Add(lower - horizontalCap);
					segments.Add(lower + horizontalCap);
					segments.Add(upper - horizontalCap);
					segments.Add(upper + horizontalCap);
				}
			}
		}
		DrawingExtensions.DrawFilteredSegments(rc, clipBounds, segments, ResolveOrDefault(Brush(), -1), CapSize(), null, Alignment3.Bevel, true);
	}

	public void RemoveWhere(Func<DataPoint, bool> func)
	{
		foreach (DataPoint item in Points.Where(func))
		{
			InsertItem(Points.IndexOf(item));
		}
	}

	/// <summary>
	/// Columns must stay in the order CreateDataPoint reads them. The current Label() and Caption()
	/// serve as the field names for the x and y error columns.
	/// </summary>
	protected override void InitializeBindings()
	{
		DataBinder<DataPoint> binder = new DataBinder<DataPoint>();
		binder.AddColumn(DataFieldX, double.NaN);
		binder.AddColumn(DataFieldY, double.NaN);
		binder.AddColumn(Label(), double.NaN);
		binder.AddColumn(Caption(), double.NaN);
		binder.AddColumn(DataFieldSize, double.NaN);
		binder.AddColumn(DataFieldValue, double.NaN);
		binder.AddColumn<object>(DataFieldTag, null);
		binder.Fill(LocalPoints, GetSourceItems(), CreateDataPoint);
	}

	/// <summary>
	/// A point from one record's field values, in the order the bindings were added: x, y, x
	/// error, y error, size, value and tag.
	/// </summary>
	private static DataPoint CreateDataPoint(IList<object> values)
	{
		return new DataPoint(Convert.ToDouble(values[0]), Convert.ToDouble(values[1]), Convert.ToDouble(values[2]), Convert.ToDouble(values[3]), Convert.ToDouble(values[4]), Convert.ToDouble(values[5]), values[6]);
	}

	private string label;

	private string caption;

	private ArgbColor brush;

	private double offset;

	private double capSize;

	private double tolerance;
}
