/*
 * Draws a bar series whose items are bound from records holding a value and a colour.
 * ConfigureCollection fills the item list through a binder, and each bar's width and label
 * placement follow the series scale and the label layout. The Y axis must be a SplineModel.
 */
using System;
using System.Collections;
using System.Collections.Generic;

internal sealed partial class ChartBarSeries : ChartElementBase<ScaledUnitValue>
{
    private double scale;

    public ChartBarSeries()
    {
        // Scale starts at 1, and GetWeight reports the same value.
        Scale(1d);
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
        SplineModel model = GetSplineModel();
        // Example: scale 1, smoothing 0.25 and max weight 2 give 1 / 1.25 / 2 = 0.4. A max weight
        // of zero gives an infinite or NaN width.
        return Scale() / (1d + model.GetSmoothing()) / model.GetMaxWeight();
    }

    protected override SplineModel GetSplineModel()
    {
        if (!(YAxis() is SplineModel))
        {
            // Thrown whenever the Y axis isn't a SplineModel, including when it is null.
            throw new Exception(StringTable.Lookup(1353979468));
        }
        return YAxis() as SplineModel;
    }

    protected override Bounds CreateBounds(double x0, double y0, double x1, double y1)
    {
        // The arguments are paired as (x0, x1) and (y0, y1), not as two corner points.
        return new Bounds(ToScreenPoint(x0, x1), ToScreenPoint(y0, y1));
    }

    protected override Element3 CreateContext()
    {
        return XAxis();
    }

    protected override void DrawEntry(RenderContext rc, Bounds clippingRect, Bounds rect, double value, int index)
    {
        // The item is looked up through the index map, so index is the drawn position and not
        // necessarily the item's place in the list.
        string text = FormatHelpers.FormatTemplate(GetCulture(), Caption(), GetItem(GetIndexMap()[index]), new object[] { value });
        Point2D position;
        HorizontalAlign align;
        switch (Layout())
        {
            case LabelPosition.Inside:
                position = new Point2D(rect.Right() - Spacing(), (rect.Bottom() + rect.Top()) / 2d);
                align = HorizontalAlign.Right;
                break;
            case LabelPosition.Middle:
                position = new Point2D((rect.Left() + rect.Right()) / 2d, (rect.Bottom() + rect.Top()) / 2d);
                align = HorizontalAlign.Center;
                break;
            case LabelPosition.Base:
                position = new Point2D(rect.Left() + Spacing(), (rect.Bottom() + rect.Top()) / 2d);
                align = HorizontalAlign.Left;
                break;
            // Any layout not matched above puts the label past the end of the bar, vertically
            // centred: left of the left edge for negative values, right of the right edge for zero
            // or positive ones.
            default:
                if (value < 0d)
                {
                    position = new Point2D(rect.Left() - Spacing(), (rect.Bottom() + rect.Top()) / 2d);
                    align = HorizontalAlign.Right;
                }
                else
                {
                    position = new Point2D(rect.Right() + Spacing(), (rect.Bottom() + rect.Top()) / 2d);
                    align = HorizontalAlign.Left;
                }
                break;
        }

        DrawingExtensions.DrawLabel(rc, clippingRect, position, text, CreateStyle(), ResolveFormat(), ResolveNumericValue(), GetWidth(), 0d, align, VerticalAlign.Middle, null);
    }

    protected override void ConfigureCollection()
    {
        DataBinder<ScaledUnitValue> binder = new DataBinder<ScaledUnitValue>();
        // Column order matters, because CreateBarItem reads the value at position 0 and the colour
        // at position 1. NaN and near-transparent black are passed as each column's default.
        binder.AddColumn<double>(Suffix(), double.NaN);
        binder.AddColumn<ArgbColor>(Title(), NamedColors.NearTransparentBlack);
        List<ScaledUnitValue> items = GetItemList();
        IEnumerable source = this.GetSourceItems();
        binder.Fill(items, source, CreateBarItem);
    }

    /// <summary>An item from a record's value and colour fields.</summary>
    private static ScaledUnitValue CreateBarItem(IList<object> values)
    {
        ScaledUnitValue item = new ScaledUnitValue(Convert.ToDouble(values[0]));
        item.SetColor((ArgbColor)values[1]);
        return item;
    }
}
