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
		// Error bars are built as screen-space line pairs and drawn in one batched call; null
		// points and empty lists draw nothing.
		List<DataPoint> list = lys();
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
			// The cap vectors go through axis inversion so caps stay perpendicular to the bar when
			// an axis is reversed.
			Vector2 verticalCap = ApplyAxisInversion(new Vector2(0.0, Offset()));
			Vector2 horizontalCap = ApplyAxisInversion(new Vector2(Offset(), 0.0));
			// A zero or negative horizontal error skips the horizontal bar; the width is centred
			// on the point, so 2.0 spans x-1 to x+1.
			if (item.iyo() > 0.0)
			{
				Point2D left = ToScreenPoint(item.kio() - item.iyo() * 0.5, item.kip());
				Point2D right = ToScreenPoint(item.kio() + item.iyo() * 0.5, item.kip());
				// Bars whose screen length is not above the scaled tolerance are dropped; with the
				// default tolerance of 0 only zero-length bars are skipped.
				if (right.DistanceTo(left) > lyf() * Tolerance())
				{
					// Segments are consumed in pairs: the bar itself, then one cap at each end.
					segments.Add(left);
					segments.Add(right);
					segments.Add(left - verticalCap);
					segments.Add(left + verticalCap);
					segments.Add(right - verticalCap);
					segments.Add(right + verticalCap);
				}
			}
			if (item.iyp() > 0.0)
			{
				Point2D lower = ToScreenPoint(item.kio(), item.kip() - item.iyp() * 0.5);
				Point2D upper = ToScreenPoint(item.kio(), item.kip() + item.iyp() * 0.5);
				if (lower.DistanceTo(upper) > lyf() * Tolerance())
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

	/// <summary>
	/// Each match is looked up by IndexOf, so with duplicate items the first equal entry's index is
	/// used each time.
	/// </summary>
	public void RemoveWhere(Func<DataPoint, bool> func)
	{
		foreach (DataPoint item in lxd().Where(func))
		{
			InsertItem(lxd().IndexOf(item));
		}
	}

	protected override void InitializeBindings()
	{
		DataBinder<DataPoint> binder = new DataBinder<DataPoint>();
		binder.jid(lxq(), double.NaN);
		binder.jid(lxs(), double.NaN);
		binder.jid(Label(), double.NaN);
		binder.jid(Caption(), double.NaN);
		binder.jid(lxu(), double.NaN);
		binder.jid(lxy(), double.NaN);
		binder.jid<object>(lxw(), null);
		binder.jie(lyt(), GetSourceItems(), CreateDataPoint);
	}

	private string label;

	private string caption;

	private ArgbColor brush;

	private double offset;

	private double capSize;

	private double tolerance;
}
