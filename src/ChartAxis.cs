/*
 * Axis that maps numeric values to colors from a list of stops and draws those stops as a color
 * bar beside the plot area. IndexOf turns a value into a slot: 1..N for the N stops, 0 and N+1 for
 * below-range and above-range values when origin or end is non-empty, and int.MinValue for NaN.
 * ItemAt maps a slot back to its color. Render draws the bar only in pass 0, either as one
 * stretched bitmap when rotated or as one rectangle per stop through DrawState. It then always
 * hands off to the base axis.
 */
using System;
using System.Collections.Generic;

internal sealed partial class ChartAxis : Axis, IRenderable, IChartOwner
{
	private ArgbColor start;
	private ArgbColor end;
	private ArgbColor origin;
	private ColorMap2 items;
	private bool isRotated;

	public ChartAxis()
	{
		SetPosition(AxisPosition.None);
		SetAxisDistance(20d);
		SetIsPanEnabled(false);
		SetIsZoomEnabled(false);
		SetItems(PresetPalettes.BuildSparsePalette(200));
		SetOrigin(NamedColors.Transparent);
		SetEnd(NamedColors.Transparent);
		SetStart(NamedColors.Gray);
	}

	public ArgbColor GetStart()
	{
		return start;
	}

	public void SetStart(ArgbColor value)
	{
		start = value;
	}

	public ArgbColor GetEnd()
	{
		return end;
	}

	public void SetEnd(ArgbColor value)
	{
		end = value;
	}

	public ArgbColor GetOrigin()
	{
		return origin;
	}

	public void SetOrigin(ArgbColor value)
	{
		origin = value;
	}

	public ColorMap2 Items()
	{
		return items;
	}

	public void SetItems(ColorMap2 value)
	{
		items = value;
	}

	public bool IsRotated()
	{
		return isRotated;
	}

	public void SetIsRotated(bool value)
	{
		isRotated = value;
	}

	public override bool SupportsNumbers()
	{
		return false;
	}

	/// <summary>
	/// Inverse of IndexOf: int.MinValue gives start, 0 gives origin, N+1 gives end, and 1..N gives
	/// stop index-1; any other index goes straight to the list indexer.
	/// </summary>
	public ArgbColor ItemAt(int index)
	{
		if (index == int.MinValue)
		{
			return GetStart();
		}
		if (index == 0)
		{
			return GetOrigin();
		}
		if (index == Items().GetStops().Count + 1)
		{
			return GetEnd();
		}
		return Items().GetStops()[index - 1];
	}

	public IEnumerable<ArgbColor> Enumerate()
	{
		int index = 0;
		int count = Items().GetStops().Count;
		while (index < count)
		{
			yield return Items().GetStops()[index];
			index += 1;
		}
	}

	public int IndexOf(double value)
	{
		if (double.IsNaN(value))
		{
			return int.MinValue;
		}
		// Below-range values get their own slot only while origin is non-empty; otherwise they are
		// clamped to slot 1 below.
		ArgbColor color = GetOrigin();
		if (!color.IsEmpty())
		{
			if (value < GetActualMinimum())
			{
				return 0;
			}
		}
		color = GetEnd();
		if (!color.IsEmpty())
		{
			if (value > GetActualMaximum())
			{
				return Items().GetStops().Count + 1;
			}
		}
		// Example: range 0..100, N=200, value 25 gives 1 + (int)(0.25*200) = 51; value 100 gives
		// 201, which the clamp lowers to 200.
		int result = 1 + (int)((value - GetActualMinimum()) / (GetActualMaximum() - GetActualMinimum()) * Items().GetStops().Count);
		if (result < 1)
		{
			result = 1;
		}
		if (result > Items().GetStops().Count)
		{
			result = Items().GetStops().Count;
		}
		return result;
	}

	public override void Render(RenderContext context, int pass)
	{
		DrawState state = new DrawState();
		state.graphics = context;
		state.axis = this;
		// Returns before base.Render, so a hidden axis draws nothing at all, not even base
		// content.
		if (GetPosition() == AxisPosition.None)
		{
			return;
		}
		if (Items() == null)
		{
			throw new InvalidOperationException(StringTable.Lookup(1354101597));
		}
		// The bar is drawn only in pass 0, while base.Render runs on every pass.
		if (pass == 0)
		{
			double distance = GetAxisDistance();
			Bounds area = GetHost().GetPlotArea();
			state.x = area.Left();
			state.y = area.Bottom();
			// Bar thickness is tick size minus 2: offset is the width on vertical axes, height the
			// height on horizontal ones.
			state.offset = GetTickSize() - 2d;
			state.height = GetTickSize() - 2d;
			switch (GetPosition())
			{
				case AxisPosition.Left:
					state.x = area.Left() - GetTierShift() - state.offset - distance;
					state.y = area.Bottom();
					break;
				case AxisPosition.Right:
					state.x = area.Right() + GetTierShift() + distance;
					state.y = area.Bottom();
					break;
				case AxisPosition.Top:
					state.x = area.Left();
					state.y = area.Bottom() - GetTierShift() - state.height - distance;
					break;
				case AxisPosition.Bottom:
					state.x = area.Left();
					state.y = area.Top() + GetTierShift() + distance;
					break;
			}
			if (IsRotated())
			{
				double size = Transform(GetActualMaximum()) - Transform(GetActualMinimum());
				// Records whether transformed max lies above transformed min, so the bitmap's
				// pixel order can follow the screen direction.
				bool reverse = size > 0d;
				size = Math.Abs(size);
				if (IsHorizontal())
				{
					ImageFile image = BuildImage(reverse);
					DrawingExtensions.DrawTiledImage(state.graphics, image, state.x, state.y, size, state.height, 1d, true);
				}
				else
				{
					ImageFile image = BuildImage(reverse);
					DrawingExtensions.DrawTiledImage(state.graphics, image, state.x, state.y, state.offset, size, 1d, true);
				}
			}
			else
			{
				Action<double, double, ArgbColor> drawBand = new Action<double, double, ArgbColor>(state.DrawBand);
				int count = Items().GetStops().Count;
				// Stop i covers the values from ValueAt(i) to ValueAt(i+1), the fraction i/N to
				// (i+1)/N of the range.
				for (int index = 0; index < count; index++)
				{
					double low = Transform(ValueAt(index));
					double high = Transform(LeftEdgeOf(index));
					drawBand.Invoke(low, high, Items().GetStops()[index]);
				}
				// Origin and end get fixed 10-unit bands at the transformed minimum and maximum,
				// with the sign flipped on horizontal axes.
				double step = 10d;
				if (IsHorizontal())
				{
					step *= -1d;
				}
				if (!GetOrigin().IsEmpty())
				{
					double minimum = Transform(GetActualMinimum());
					drawBand.Invoke(minimum, minimum + step, GetOrigin());
				}
				if (!GetEnd().IsEmpty())
				{
					double maximum = Transform(GetActualMaximum());
					drawBand.Invoke(maximum, maximum - step, GetEnd());
				}
			}
		}
		base.Render(state.graphics, pass);
	}

	protected double LeftEdgeOf(int index)
	{
		return ValueAt(index + 1);
	}

	/// <summary>
	/// Example: index 50, N=200, range 0..100 gives 50/200*100 + 0 = 25.
	/// </summary>
	protected double ValueAt(int index)
	{
		double whole = index;
		double fraction = whole / Items().GetStops().Count;
		return fraction * (GetActualMaximum() - GetActualMinimum()) + GetActualMinimum();
	}

	/// <summary>
	/// Builds a one-pixel-per-stop bitmap, N by 1 or 1 by N, that DrawTiledImage then stretches
	/// over the bar length.
	/// </summary>
	private ImageFile BuildImage(bool reverse)
	{
		int count = Items().GetStops().Count;
		ArgbColor[,] pixels = IsHorizontal() ? new ArgbColor[count, 1] : new ArgbColor[1, count];
		for (int index = 0; index < count; index++)
		{
			ArgbColor color = Items().GetStops()[index];
			int target = reverse ? count - 1 - index : index;
			if (IsHorizontal())
			{
				pixels[target, 0] = color;
			}
			else
			{
				pixels[0, target] = color;
			}
		}
		return ImageFile.FromPixels(pixels, ImageFormat.Bmp, null);
	}

	private sealed partial class DrawState
	{
		public RenderContext graphics;
		public ChartAxis axis;
		public double y;
		public double height;
		/// <summary>
		/// Corner position of the bar, set by Render from the axis position.
		/// </summary>
		public double x;
		public double offset;

		/// <summary>
		/// Fills the band between two screen positions along the axis, half a pixel longer so that
		/// adjacent bands leave no gap; across the axis it spans the tick height (or width).
		/// </summary>
		public void DrawBand(double low, double high, ArgbColor color)
		{
			double start = Math.Min(low, high);
			double end = Math.Max(low, high) + 0.5;
			Bounds band = axis.IsHorizontal() ? new Bounds(start, y, end - start, height) : new Bounds(x, start, offset, end - start);
			graphics.DrawRectangle(band, color, NamedColors.Transparent, 0d);
		}
	}
}
