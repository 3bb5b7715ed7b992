using System;
using System.Linq;

internal sealed partial class PolarLabelRenderer : RenderableBase
{
	public PolarLabelRenderer(RenderContext renderContext, Document2 model) : base(renderContext, model)
	{
	}

	public override void Render(Element3 element, int pass)
	{
		RenderState state = new RenderState();
		state.Owner = this;
		state.Series = element;
		ArcMetrics arcMetrics = (ArcMetrics)state.Series;
		base.Render(state.Series, pass);
		state.Plot = this.GetModel().GetPlot();
		if (state.Plot == null)
		{
			throw new InvalidOperationException(StringTable.Lookup(1354102234));
		}
		// Angles are divided by the axis scale so they are in value units, the same as the tick
		// values.
		state.StartAngle = arcMetrics.GetStartAngle() / arcMetrics.GetScale();
		state.EndAngle = arcMetrics.GetEndAngle() / arcMetrics.GetScale();
		double num = Math.Abs(state.EndAngle - state.StartAngle);
		state.Step = state.Series.GetActualMinorStep() * 0.001;
		if (this.GetMinorPen() != null)
		{
			// Limits the drawn minor spokes to the sweep divided by the minor step, plus one.
			int val = Math.Abs((int)(num / state.Series.GetMinorStep()));
			foreach (Point2D minorPoint in from value in this.GetMinorTickValues().Where(new Func<double, bool>(state.IsInMinorRange)).Take(val + 1)
			select state.GetMinorPoint(value))
			{
				DrawingExtensions.DrawLineSegment(this.GetRenderContext(), state.Plot.Center().x, state.Plot.Center().y, minorPoint.x, minorPoint.y, this.GetMinorPen(), false);
			}
		}
		bool isFullCircle = Math.Abs(Math.Abs(Math.Max(arcMetrics.GetEndAngle(), arcMetrics.GetStartAngle()) - Math.Min(arcMetrics.GetStartAngle(), arcMetrics.GetEndAngle())) - 360.0) < 0.001;
		// A full circle would draw the first and last major tick at the same spot, so the extra
		// end tick is added only for a partial arc, e.g. 90 degrees with step 30 gives 4 ticks.
		int num2 = (int)(num / state.Series.GetMajorStep());
		if (!isFullCircle)
		{
			num2++;
		}
		if (this.GetMajorPen() != null)
		{
			foreach (Point2D majorPoint in (from value in this.GetMajorTickValues().Where(new Func<double, bool>(state.IsInMajorRange)).Take(num2)
			select state.GetMajorPoint(value)).ToArray<Point2D>())
			{
				DrawingExtensions.DrawLineSegment(this.GetRenderContext(), state.Plot.Center().x, state.Plot.Center().y, majorPoint.x, majorPoint.y, this.GetMajorPen(), false);
			}
		}
		foreach (double num3 in this.GetMajorLabelValues().Take(num2))
		{
			Point2D point = this.ClipToBounds(state.Plot.GetMaximum(), num3, state.Series, this.GetModel().GetPlotArea(), state.Plot.Center());
			double num4 = Math.Atan2(point.y - state.Plot.Center().y, point.x - state.Plot.Center().x);
			// Converts radians to degrees; the factor is pi/180.
			num4 /= 0.017453292519943295;
			string text = state.Series.Format(num3);
			HorizontalAlign horizontalAlign = HorizontalAlign.Center;
			VerticalAlign verticalAlign = VerticalAlign.Middle;
			Bounds bounds = this.GetModel().GetPlotArea();
			// A label at or below the bottom edge hangs downward from the point, one at the top
			// sits above it, and side labels lean inward by the padding.
			if (point.Y() <= bounds.Bottom())
			{
				horizontalAlign = HorizontalAlign.Center;
				verticalAlign = VerticalAlign.Top;
				point.y += state.Series.GetLabelOffset();
			}
			else if (point.Y() >= bounds.Top())
			{
				horizontalAlign = HorizontalAlign.Center;
				verticalAlign = VerticalAlign.Bottom;
				point.y -= state.Series.GetLabelOffset();
			}
			else if (point.X() <= bounds.Left())
			{
				horizontalAlign = HorizontalAlign.Left;
				verticalAlign = VerticalAlign.Middle;
				point.x += state.Series.GetLabelOffset();
			}
			else if (point.X() >= bounds.Right())
			{
				horizontalAlign = HorizontalAlign.Right;
				verticalAlign = VerticalAlign.Middle;
				point.x -= state.Series.GetLabelOffset();
			}
			// Labels within 10 degrees of vertical are set flat, and those pointing left are
			// turned by 180 degrees. The angle is not passed to DrawText, which gets a rotation of
			// 0.
			if (Math.Abs(Math.Abs(num4) - 90.0) < 10.0)
			{
				num4 = 0.0;
			}
			else if (num4 > 90.0 || num4 < -90.0)
			{
				num4 -= 180.0;
			}
			Point2D labelPosition = point;
			LabelRenderer.DrawText(this.GetRenderContext(), labelPosition, text, state.Series.CreateStyle(), state.Series.ResolveFormat(), state.Series.ResolveNumericValue(), state.Series.GetWidth(), 0.0, horizontalAlign, verticalAlign, null);
		}
	}

	/// <summary>
	/// Casts a ray from the midpoint at the value's angle and returns where it leaves the bounds,
	/// first trying the left or right edge, then the top or bottom edge.
	/// </summary>
	public Point2D ClipToBounds(double radius, double value, Element3 axis, Bounds bounds, Point2D midPoint)
	{
		double val;
		double val2;
		double val3;
		double val4;
		Point2D result = default(Point2D);
		// Value to radians: subtract the offset, scale, wrap at 360, then multiply by pi/180. The
		// sine is negated for screen y.
		double num = (value - axis.GetOffset()) * axis.GetScale() % 360.0 / 180.0 * 3.141592653589793;
		double num2 = Math.Cos(num);
		double num3 = -Math.Sin(num);
		val = num2;
		val2 = num3;
		// A vertical ray has a cosine of 0 and returns the default point.
		if (val != 0.0)
		{
			val3 = 0.0;
			if (val > 0.0)
			{
				val3 = bounds.Right() - midPoint.X();
			}
			else if (val < 0.0)
			{
				val3 = bounds.Left() - midPoint.X();
			}
			double num4 = val3 / val;
			double num5 = num4 * val;
			val4 = num4 * val2;
			if (val4 + midPoint.Y() > bounds.Top() || val4 + midPoint.Y() < bounds.Bottom())
			{
				double num6 = 0.0;
				if (val2 > 0.0)
				{
					num6 = bounds.Top() - midPoint.Y();
				}
				else
				{
					num6 = bounds.Bottom() - midPoint.Y();
				}
				double num7 = num6 / val2;
				num5 = num7 * val;
				val4 = num7 * val2;
				result = new Point2D(num7 * val + midPoint.X(), num7 * val2 + midPoint.Y());
			}
			else
			{
				result = new Point2D(num5 + midPoint.X(), val4 + midPoint.Y());
			}
		}
		return result;
	}

	private sealed partial class RenderState
	{
		public double StartAngle;

		public double EndAngle;

		public double Step;

		public PolarLabelRenderer Owner;

		public Plot Plot;

		public Element3 Series;

		// Tick values within the angle span, give or take a thousandth of the minor step.
		public bool IsInMinorRange(double value)
		{
			return value >= Math.Min(StartAngle, EndAngle) - Step && value <= Math.Max(StartAngle, EndAngle) + Step;
		}

		public bool IsInMajorRange(double value)
		{
			return IsInMinorRange(value);
		}

		// The end of a spoke: where the ray from the centre at the tick's angle leaves the plot area.
		public Point2D GetMinorPoint(double value)
		{
			return Owner.ClipToBounds(Plot.GetActualMaximum(), value, Series, Owner.GetModel().GetPlotArea(), Plot.Center());
		}

		public Point2D GetMajorPoint(double value)
		{
			return GetMinorPoint(value);
		}
	}
}
