using System;
using System.Collections;
using System.Collections.Generic;

internal partial class ChartSeries7 : ChartElementBase<ChartSeries6>
{
	private double scale;

	public ChartSeries7()
	{
		// Starts at 1.0 so the plotting factor depends only on the model until a scale is set.
		Scale(1.0);
	}

	public double Scale()
	{
		return scale;
	}

	public void Scale(double value)
	{
		scale = value;
	}

	internal override double GetAxis()
	{
		return Scale();
	}

	protected override double ComputeScaleFactor()
	{
		var material = GetModel();
		// Divides by (1 + smoothing) and then by the max weight, e.g. scale 2.0, smoothing 0.25,
		// max weight 4 gives 2.0 / 1.25 / 4 = 0.4. A max weight of zero yields infinity or NaN
		// rather than an exception.
		return Scale() / (1.0 + material.GetSmoothing()) / material.GetMaxWeight();
	}

	protected override SplineModel GetSplineModel()
	{
		if (GetLinkedElement() is SplineModel)
		{
			return GetLinkedElement() as SplineModel;
		}

		// The linked element must be a SplineModel; any other type, or none, fails here instead of
		// returning null.
		throw new Exception(StringTable.Lookup(1353979199));
	}

	protected override Bounds CreateBounds(double x, double y, double xr, double yr)
	{
		return new Bounds(ToScreen(xr, x), ToScreen(yr, y));
	}

	protected override Element3 GetLayout()
	{
		return GetLayoutElement();
	}

	protected override void DrawLabel(RenderContext context, Bounds clip, Bounds segment, double depthValue, int tickTypeInt)
	{
		string str = FormatHelpers.FormatTemplate(GetCulture(), GetLabelFormat(), GetTickFormat(GetTickKinds()[tickTypeInt]), new object[] { depthValue });
		LabelPosition side = GetLabelPosition();
		Point2D labelAlignmentCenter;
		VerticalAlign labelAlignment;
		switch (side)
		{
		// Any position not listed, including a default setting, puts negative values above the
		// segment's top and zero or positive values below its bottom, each pushed inward by the
		// label offset.
		default:
			if (depthValue < 0.0)
			{
				labelAlignmentCenter = new Point2D((segment.Left() + segment.Right()) / 2.0, segment.Top() + GetLabelOffset());
				labelAlignment = VerticalAlign.Top;
			}
			else
			{
				labelAlignmentCenter = new Point2D((segment.Left() + segment.Right()) / 2.0, segment.Bottom() - GetLabelOffset());
				labelAlignment = VerticalAlign.Bottom;
			}
			break;
		case LabelPosition.Below:
			// Below and Above push the label outside the segment by the offset, aligned so the
			// text grows away from it.
			labelAlignmentCenter = new Point2D((segment.Left() + segment.Right()) / 2.0, segment.Bottom() + GetLabelOffset());
			labelAlignment = VerticalAlign.Top;
			break;
		case LabelPosition.Center:
			labelAlignmentCenter = new Point2D((segment.Left() + segment.Right()) / 2.0, (segment.Top() + segment.Bottom()) / 2.0);
			labelAlignment = VerticalAlign.Middle;
			break;
		case LabelPosition.Above:
			labelAlignmentCenter = new Point2D((segment.Left() + segment.Right()) / 2.0, segment.Top() - GetLabelOffset());
			labelAlignment = VerticalAlign.Bottom;
			break;
		}

		DrawingExtensions.DrawLabel(context, clip, labelAlignmentCenter, str, GetTextColor(), GetFontFamily(), GetFontSize(), GetFontWeight(), 0.0, HorizontalAlign.Center, labelAlignment, default(LabelStyle?));
	}

	protected override void BindData()
	{
		DataBinder<ChartSeries6> dynamicPropertyDictionary = new DataBinder<ChartSeries6>();
		// NaN as the default thickness marks it as unset rather than zero.
		dynamicPropertyDictionary.SetDefault<double>(GetThicknessKey(), double.NaN);
		dynamicPropertyDictionary.SetDefault<ArgbColor>(GetColorKey(), NamedColors.NearTransparentBlack);
		List<ChartSeries6> source = GetSeries();
		IEnumerable enumerable = this.GetDataItems();
		// The converter is created lazily once and then reused by every later bind.
		if (Callbacks.Converter == null)
		{
			Callbacks.Converter = Callbacks.Instance.SelectValue;
		}

		dynamicPropertyDictionary.Bind(source, enumerable, Callbacks.Converter);
	}

	[Serializable]
	private sealed partial class Callbacks
	{
		public static readonly Callbacks Instance;
		public static Func<IList<object>, object> Converter;

		static Callbacks()
		{
			Instance = new Callbacks();
		}
	}
}
