/*
 * Draws the angular grid of a circular plot: spokes from the plot center out to its outer circle
 * for tick values inside the arc, then labels just outside that circle. Render packs the scaled
 * angles, a match tolerance, the plot and the element into a RenderState, whose methods act as the
 * filter and projection steps of each LINQ chain. It throws if the model has no plot.
 */
using System;
using System.Linq;

internal sealed partial class CircleLayerRenderer : RenderableBase
{
	public CircleLayerRenderer(RenderContext renderContext, Document2 model) : base(renderContext, model)
	{
	}

	public override void Render(Element3 element, int pass)
	{
		RenderState state = new RenderState();
		state.owner = this;
		state.settings = element;

		// The element is read as ArcMetrics through an object cast, which throws
		// InvalidCastException at run time when it is not one.
		ArcMetrics arc = (ArcMetrics)(object)state.settings;

		base.Render(state.settings, pass);

		state.projection = GetModel().GetPlot();

		if (state.projection == null)
			throw new InvalidOperationException(StringTable.Lookup(1354102234));

		// Angles are divided by the scale before tick values are compared to them, e.g. 0 to 180
		// with scale 2 gives 0 to 90; the full-circle test below uses the raw angles.
		state.startAngle = arc.GetStartAngle() / arc.GetScale();
		state.endAngle = arc.GetEndAngle() / arc.GetScale();

		double span = Math.Abs(state.endAngle - state.startAngle);

		state.pixelScale = state.settings.GetActualMinorStep() * 0.001;

		if (GetMinorPen() != null)
		{
			// One more value than whole steps is taken so both ends get a spoke: a 90 span with
			// step 10 gives 9, so up to 10 spokes.
			int minorCount = Math.Abs((int)(span / state.settings.GetMinorStep()));

			foreach (Point2D point in GetMinorTickValues()
				.Where(state.IsMinorAngle)
				.Take(minorCount + 1)
				.Select(state.ToMinorPoint))
			{
				DrawingExtensions.DrawLineSegment(
					GetRenderContext(),
					state.projection.Center().x,
					state.projection.Center().y,
					point.x,
					point.y,
					GetMinorPen(),
					false);
			}
		}

		bool isFullCircle =
			Math.Abs(Math.Abs(Math.Max(arc.GetEndAngle(), arc.GetStartAngle()) - Math.Min(arc.GetStartAngle(), arc.GetEndAngle())) - 360.0) < 0.001;

		// On a full circle the end tick falls on the start tick, so only a partial arc adds one: 0
		// to 90 with step 30 keeps 4 ticks, 0 to 360 keeps 12.
		int majorCount = (int)(span / state.settings.GetMajorStep());

		if (!isFullCircle)
			majorCount++;

		if (GetMajorPen() != null)
		{
			var majorPoints = GetMajorTickValues()
				.Where(state.IsMajorAngle)
				.Take(majorCount)
				.Select(state.ToMajorPoint)
				.ToArray();

			foreach (Point2D point in majorPoints)
			{
				DrawingExtensions.DrawLineSegment(
					GetRenderContext(),
					state.projection.Center().x,
					state.projection.Center().y,
					point.x,
					point.y,
					GetMajorPen(),
					false);
			}
		}

		foreach (double value in GetMajorLabelValues().Take(majorCount))
		{
			Point2D position = state.projection.ToScreen(state.projection.GetActualMaximum(), value, state.settings);

			double angle = Math.Atan2(
				position.y - state.projection.Center().y,
				position.x - state.projection.Center().x);

			// The anchor is pushed outward along the ray from the center by the label offset.
			position.x += Math.Cos(angle) * state.settings.GetLabelOffset();
			position.y += Math.Sin(angle) * state.settings.GetLabelOffset();

			angle *= 57.29577951308232;

			string text = state.settings.Format(value);

			HorizontalAlign horizontal = HorizontalAlign.Left;
			VerticalAlign vertical = VerticalAlign.Middle;

			// Near-vertical labels are drawn level and centered, with vertical alignment set by
			// the angle's sign; past ±90 the rotation turns by 180, e.g. 135 becomes -45, and the
			// text is right-aligned.
			if (Math.Abs(Math.Abs(angle) - 90.0) < 10.0)
			{
				horizontal = HorizontalAlign.Center;
				vertical = angle > 0.0 ? VerticalAlign.Top : VerticalAlign.Bottom;
				angle = 0.0;
			}
			else if (angle > 90.0 || angle < -90.0)
			{
				angle -= 180.0;
				horizontal = HorizontalAlign.Right;
			}

			LabelRenderer.DrawText(
				GetRenderContext(),
				position,
				text,
				state.settings.CreateStyle(),
				state.settings.ResolveFormat(),
				state.settings.ResolveNumericValue(),
				state.settings.GetWidth(),
				angle,
				horizontal,
				vertical,
				null);
		}
	}

	private sealed partial class RenderState
	{
		public double startAngle;
		public double endAngle;
		public double pixelScale;
		public CircleLayerRenderer owner;
		public Plot projection;
		public Element3 settings;

		// Tick values within the angle span, give or take a thousandth of the minor step.
		public bool IsMinorAngle(double value)
		{
			return value >= Math.Min(startAngle, endAngle) - pixelScale && value <= Math.Max(startAngle, endAngle) + pixelScale;
		}

		public bool IsMajorAngle(double value)
		{
			return IsMinorAngle(value);
		}

		// The end of a spoke: the tick's angle on the magnitude axis' outer circle.
		public Point2D ToMinorPoint(double value)
		{
			return projection.ToScreen(projection.GetActualMaximum(), value, settings);
		}

		public Point2D ToMajorPoint(double value)
		{
			return ToMinorPoint(value);
		}
	}
}
