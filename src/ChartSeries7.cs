/*
 * Models a chart series whose item weight is a settable scale factor, 1.0 by default, that also
 * sets bar width against the spline model on the X axis. Items are built by a data binder that
 * fills two columns, a number and a colour, from the source items. Each record is turned into an
 * item through a static converter that is cached on first use. Each entry's label is anchored on
 * its segment according to the layout position.
 */
using System;
using System.Collections;
using System.Collections.Generic;

internal partial class ChartSeries7 : ChartElementBase<ChartSeries6>
{
	private double scale;

	public ChartSeries7()
	{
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

	public override double GetWeight()
	{
		return Scale();
	}

	protected override double GetBarWidth()
	{
		var material = GetSplineModel();
		// For example, with scale 1.0, smoothing 0.25 and max weight 2, the width is 1.0 / 1.25 /
		// 2 = 0.4.
		return Scale() / (1.0 + material.GetSmoothing()) / material.GetMaxWeight();
	}

	protected override SplineModel GetSplineModel()
	{
		// Any other axis type throws, so bar width can only be computed on a spline-model X axis.
		if (XAxis() is SplineModel)
		{
			return XAxis() as SplineModel;
		}

		throw new Exception(StringTable.Lookup(1353979199));
	}

	protected override Bounds CreateBounds(double x, double y, double xr, double yr)
	{
		return new Bounds(ToScreenPoint(xr, x), ToScreenPoint(yr, y));
	}

	protected override Element3 CreateContext()
	{
		return YAxis();
	}

	protected override void DrawEntry(RenderContext context, Bounds clip, Bounds segment, double depthValue, int tickTypeInt)
	{
		// The tick index goes through the index map before the item lookup, and the value is the
		// only format argument.
		string str = FormatHelpers.FormatTemplate(GetCulture(), Caption(), GetItem(GetIndexMap()[tickTypeInt]), new object[] { depthValue });
		LabelPosition side = Layout();
		Point2D labelAlignmentCenter;
		VerticalAlign labelAlignment;
		switch (side)
		{
		// This branch covers any position other than Below, Center or Above. Negative values
		// anchor Spacing past the top edge with Top alignment, and zero or positive values anchor
		// Spacing inside the bottom edge with Bottom alignment.
		default:
			if (depthValue < 0.0)
			{
				labelAlignmentCenter = new Point2D((segment.Left() + segment.Right()) / 2.0, segment.Top() + Spacing());
				labelAlignment = VerticalAlign.Top;
			}
			else
			{
				labelAlignmentCenter = new Point2D((segment.Left() + segment.Right()) / 2.0, segment.Bottom() - Spacing());
				labelAlignment = VerticalAlign.Bottom;
			}
			break;
		case LabelPosition.Below:
			labelAlignmentCenter = new Point2D((segment.Left() + segment.Right()) / 2.0, segment.Bottom() + Spacing());
			labelAlignment = VerticalAlign.Top;
			break;
		case LabelPosition.Center:
			labelAlignmentCenter = new Point2D((segment.Left() + segment.Right()) / 2.0, (segment.Top() + segment.Bottom()) / 2.0);
			labelAlignment = VerticalAlign.Middle;
			break;
		case LabelPosition.Above:
			labelAlignmentCenter = new Point2D((segment.Left() + segment.Right()) / 2.0, segment.Top() - Spacing());
			labelAlignment = VerticalAlign.Bottom;
			break;
		}

		DrawingExtensions.DrawLabel(context, clip, labelAlignmentCenter, str, CreateStyle(), ResolveFormat(), ResolveNumericValue(), GetWidth(), 0.0, HorizontalAlign.Center, labelAlignment, default(LabelStyle?));
	}

	protected override void ConfigureCollection()
	{
		DataBinder<ChartSeries6> dynamicPropertyDictionary = new DataBinder<ChartSeries6>();
		// The column order must match SelectValue, which reads values[0] as the number and
		// values[1] as the colour.
		dynamicPropertyDictionary.AddColumn<double>(Suffix(), double.NaN);
		dynamicPropertyDictionary.AddColumn<ArgbColor>(Title(), NamedColors.NearTransparentBlack);
		List<ChartSeries6> source = GetItemList();
		IEnumerable enumerable = this.GetSourceItems();
		// The converter is assigned once and reused on later calls.
		if (Callbacks.Converter == null)
		{
			Callbacks.Converter = Callbacks.Instance.SelectValue;
		}

		dynamicPropertyDictionary.Fill(source, enumerable, Callbacks.Converter);
	}

	[Serializable]
	private sealed partial class Callbacks
	{
		public static readonly Callbacks Instance;
		public static Func<IList<object>, ChartSeries6> Converter;

		static Callbacks()
		{
			Instance = new Callbacks();
		}

		/// <summary>An item from a record's value and colour fields.</summary>
		public ChartSeries6 SelectValue(IList<object> values)
		{
			ChartSeries6 item = new ChartSeries6(Convert.ToDouble(values[0]));
			// The cast throws unless the second field holds an ArgbColor.
			item.SetColor((ArgbColor)values[1]);
			return item;
		}
	}
}
