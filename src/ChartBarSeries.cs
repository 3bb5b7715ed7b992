using System;
using System.Collections;
using System.Collections.Generic;

internal sealed partial class ChartBarSeries : ChartElementBase<BarItem>
{
    private double scale;

    /// <summary>
    /// The default scale of 1 makes bars full width before smoothing and weight are applied.
    /// </summary>
    public ChartBarSeries()
    {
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

    internal override double GetActualScale()
    {
        return Scale();
    }

    protected override double GetBarWidth()
    {
        SplineModel model = ResolveModel();
        // Example: scale 1, smoothing 0.25 and max weight 2 give 1 / 1.25 / 2 = 0.4. A max weight
        // of zero gives an infinite or NaN width.
        return Scale() / (1d + model.GetSmoothing()) / model.GetMaxWeight();
    }

    protected override SplineModel GetSplineModel()
    {
        // Bars need a spline model owner; any other owner is refused with an exception here.
        if (!(GetOwnerModel() is SplineModel))
        {
            throw new Exception(StringTable.Lookup(1353979468));
        }
        return GetOwnerModel() as SplineModel;
    }

    protected override Bounds CreateBounds(double x0, double y0, double x1, double y1)
    {
        // x0,x1 and y0,y1 are transformed as pairs, so each axis range is built from its own two
        // ends.
        return new Bounds(Transform(x0, x1), Transform(y0, y1));
    }

    protected override Element3 GetElement()
    {
        return GetParentElement();
    }

    protected override void DrawLabel(RenderContext rc, Bounds clippingRect, Bounds rect, double value, int index)
    {
        string text = FormatHelpers.FormatTemplate(GetCulture(), GetLabelFormatString(), GetSourceItem(GetItems()[index]), new object[] { value });
        Point2D position;
        HorizontalAlign align;
        switch (GetLabelPlacement())
        {
            // Inside places the text just left of the bar's right edge, aligned right so it stays
            // within the bar.
            case LabelPosition.Inside:
                position = new Point2D(rect.Right() - GetLabelMargin(), (rect.Bottom() + rect.Top()) / 2d);
                align = HorizontalAlign.Right;
                break;
            case LabelPosition.Middle:
                position = new Point2D((rect.Left() + rect.Right()) / 2d, (rect.Bottom() + rect.Top()) / 2d);
                align = HorizontalAlign.Center;
                break;
            // Base anchors the text next to the bar's left edge, aligned left.
            case LabelPosition.Base:
                position = new Point2D(rect.Left() + GetLabelMargin(), (rect.Bottom() + rect.Top()) / 2d);
                align = HorizontalAlign.Left;
                break;
            // Outside by default: negative bars put the label to the left of their left edge and
            // positive ones to the right, so the text sits clear of the bar on the side it grows
            // toward. A value of zero counts as positive.
            default:
                if (value < 0d)
                {
                    position = new Point2D(rect.Left() - GetLabelMargin(), (rect.Bottom() + rect.Top()) / 2d);
                    align = HorizontalAlign.Right;
                }
                else
                {
                    position = new Point2D(rect.Right() + GetLabelMargin(), (rect.Bottom() + rect.Top()) / 2d);
                    align = HorizontalAlign.Left;
                }
                break;
        }

        DrawingExtensions.DrawLabel(rc, clippingRect, position, text, GetTextColor(), GetFontName(), GetFontSize(), GetFontWeight(), 0d, align, VerticalAlign.Middle, null);
    }

    protected override void ConfigureCollection()
    {
        DataBinder<BarItem> binder = new DataBinder<BarItem>();
        // Missing values become NaN and missing colours become near-transparent black rather than
        // failing the bind.
        binder.Add<double>(GetValueField(), double.NaN);
        binder.Add<ArgbColor>(GetColorField(), NamedColors.NearTransparentBlack);
        List<BarItem> items = GetItemList();
        IEnumerable source = this.GetItemsSource();
        binder.Fill(items, source, CreateBarItem);
    }
}
