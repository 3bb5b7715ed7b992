/*
 * Draws a pie or ring chart from bound data items and answers hit tests on its slices. Finish
 * binds the source items into TextLabel slices carrying a label, a value, a tint and a flag, and
 * Reset2 gives every white-tinted slice the host's default color. Write sums the values, traces
 * each slice as a polygon along its outer and inner arcs, and draws it with optional leader-line
 * and in-slice labels. Write also records each polygon and caches the total. FindCandidate reads
 * both, so it finds nothing until Write has drawn with a nonzero, non-NaN total.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// 饼图序列，用于绘制圆形数据图表。
/// </summary>
internal sealed class PieSeries : ItemSourceBase
{
    /// <summary>
    /// Bound slices in data order; Write appends one polygon per slice to slicePolygons in the same
    /// order, so index i in both lists refers to the same item.
    /// </summary>
    private IList<TextLabel> slices;
    /// <summary>
    /// Sum of all slice weights, set by Write and reused by FindCandidate to compute each slice's
    /// share.
    /// </summary>
    private double total;
    private double arcStep;
    private double sweepAngle;
    private bool rotateLabels;
    private string colorMember;
    private double outerRadius;
    /// <summary>
    /// Used both as the outward offset of flagged slices and as an amount subtracted from
    /// OuterRadius, so raising it shrinks every slice's outer arc.
    /// </summary>
    private double innerRadius;
    /// <summary>
    /// Fraction of the plot radius left empty at the center; 0 gives a full pie, a positive value
    /// gives a ring.
    /// </summary>
    private double radialGap;
    private ArgbColor labelStyle;
    private string valueFormat;
    private double labelBlend;
    private string flagMember;
    private string labelMember;
    private string formatMember;
    private string labelFormat;
    private double startAngle;
    /// <summary>
    /// Passed to DrawPointGroups as the outline color, while each slice's fill comes from its own
    /// resolved tint.
    /// </summary>
    private ArgbColor sliceFill;
    private double strokeWidth;
    private double leaderGap;
    private double leaderLength;
    private double labelInset;
    private double leaderElbow;
    private string valueMember;

    /// <summary>
    /// 初始化 PieSeries 类的新实例。
    /// </summary>
    /// <remarks>
    /// 构造函数初始化图表的所有基本属性及显示参数，包括：
    /// 基础数值属性、布局参数、扇区分隔设置、标签显示配置等。
    /// </remarks>
    public PieSeries()
    {
        // Defaults give a full 360 degree circle starting at angle 0, drawn in 1 degree steps with
        // no hole and no offset, and with both label kinds enabled.
        this.slices = new List<TextLabel>();
        this.SliceFill(NamedColors.White);
        this.StrokeWidth(1);
        this.OuterRadius(1);
        this.RadialGap(0);
        this.StartAngle(0);
        this.SweepAngle(360);
        this.ArcStep(1);
        this.FormatMember(null);
        this.LabelFormat(StringTable.Lookup(1353978048));
        this.LabelStyle(NamedColors.NearTransparentBlack);
        this.ValueFormat(StringTable.Lookup(1353978038));
        this.LeaderGap(0);
        this.LeaderElbow(6);
        this.LeaderLength(8);
        this.LabelInset(4);
        this.LabelBlend(0.5);
        this.SetNumericValue(12);
        this.SetTitle(StringTable.Lookup(1353978024));
    }

    /// <summary>
    /// 获取绘制扇区弧线时的角度步长（度）。
    /// </summary>
    public double ArcStep()
    {
        return this.arcStep;
    }

    /// <summary>
    /// 设置绘制扇区弧线时的角度步长（度）。
    /// </summary>
    public void ArcStep(double value)
    {
        this.arcStep = value;
    }

    /// <summary>
    /// 获取或设置饼图中的总角度。
    /// </summary>
    /// <remarks>默认值为 360 度，表示完整的圆形。</remarks>
    public double SweepAngle()
    {
        return this.sweepAngle;
    }

    /// <summary>
    /// 获取或设置饼图中的总角度。
    /// </summary>
    /// <remarks>默认值为 360 度，表示完整的圆形。</remarks>
    public void SweepAngle(double value)
    {
        this.sweepAngle = value;
    }

    /// <summary>
    /// 获取是否按扇区角度旋转扇区内的标签。
    /// </summary>
    public bool RotateLabels()
    {
        return this.rotateLabels;
    }

    /// <summary>
    /// 设置是否按扇区角度旋转扇区内的标签。
    /// </summary>
    public void RotateLabels(bool value)
    {
        this.rotateLabels = value;
    }

    /// <summary>
    /// 获取数据源中扇区颜色字段的名称。
    /// </summary>
    public string ColorMember()
    {
        return this.colorMember;
    }

    /// <summary>
    /// 设置数据源中扇区颜色字段的名称。
    /// </summary>
    public void ColorMember(string value)
    {
        this.colorMember = value;
    }

    /// <summary>
    /// 获取饼图大小相对于绘图区半径的比例。
    /// </summary>
    public double OuterRadius()
    {
        return this.outerRadius;
    }

    /// <summary>
    /// 设置饼图大小相对于绘图区半径的比例。
    /// </summary>
    public void OuterRadius(double value)
    {
        this.outerRadius = value;
    }

    /// <summary>
    /// 获取突出扇区的偏移距离（相对于绘图区半径）。
    /// </summary>
    public double InnerRadius()
    {
        return this.innerRadius;
    }

    /// <summary>
    /// 设置突出扇区的偏移距离（相对于绘图区半径）。
    /// </summary>
    public void InnerRadius(double value)
    {
        this.innerRadius = value;
    }

    /// <summary>
    /// 获取内圆半径相对于绘图区半径的比例。
    /// </summary>
    /// <remarks>用于创建空心饼图。</remarks>
    public double RadialGap()
    {
        return this.radialGap;
    }

    /// <summary>
    /// 设置内圆半径相对于绘图区半径的比例。
    /// </summary>
    /// <remarks>用于创建空心饼图。</remarks>
    public void RadialGap(double value)
    {
        this.radialGap = value;
    }

    /// <summary>
    /// 获取扇区内标签的颜色。
    /// </summary>
    public ArgbColor LabelStyle()
    {
        return this.labelStyle;
    }

    /// <summary>
    /// 设置扇区内标签的颜色。
    /// </summary>
    public void LabelStyle(ArgbColor value)
    {
        this.labelStyle = value;
    }

    /// <summary>
    /// 获取扇区内标签的格式字符串。
    /// </summary>
    public string ValueFormat()
    {
        return this.valueFormat;
    }

    /// <summary>
    /// 设置扇区内标签的格式字符串。
    /// </summary>
    public void ValueFormat(string value)
    {
        this.valueFormat = value;
    }

    /// <summary>
    /// 获取扇区内标签在内外半径之间的插值位置。
    /// </summary>
    public double LabelBlend()
    {
        return this.labelBlend;
    }

    /// <summary>
    /// 设置扇区内标签在内外半径之间的插值位置。
    /// </summary>
    public void LabelBlend(double value)
    {
        this.labelBlend = value;
    }

    /// <summary>
    /// 获取数据源中表示扇区是否突出的字段名称。
    /// </summary>
    public string FlagMember()
    {
        return this.flagMember;
    }

    /// <summary>
    /// 设置数据源中表示扇区是否突出的字段名称。
    /// </summary>
    public void FlagMember(string value)
    {
        this.flagMember = value;
    }

    /// <summary>
    /// 获取数据源中标签字段的名称。
    /// </summary>
    public string LabelMember()
    {
        return this.labelMember;
    }

    /// <summary>
    /// 设置数据源中标签字段的名称。
    /// </summary>
    public void LabelMember(string value)
    {
        this.labelMember = value;
    }

    public string FormatMember()
    {
        return this.formatMember;
    }

    public void FormatMember(string value)
    {
        this.formatMember = value;
    }

    /// <summary>
    /// 获取扇区外标签的格式字符串。
    /// </summary>
    public string LabelFormat()
    {
        return this.labelFormat;
    }

    /// <summary>
    /// 设置扇区外标签的格式字符串。
    /// </summary>
    public void LabelFormat(string value)
    {
        this.labelFormat = value;
    }

    /// <summary>
    /// 获取扇区集合。
    /// </summary>
    public IList<TextLabel> Slices2()
    {
        return this.slices;
    }

    /// <summary>
    /// 设置扇区集合。
    /// </summary>
    public void Slices2(IList<TextLabel> value)
    {
        this.slices = value;
    }

    /// <summary>
    /// 获取或设置饼图的起始角度。
    /// </summary>
    public double StartAngle()
    {
        return this.startAngle;
    }

    /// <summary>
    /// 获取或设置饼图的起始角度。
    /// </summary>
    public void StartAngle(double value)
    {
        this.startAngle = value;
    }

    /// <summary>
    /// 获取扇区边线的颜色。
    /// </summary>
    public ArgbColor SliceFill()
    {
        return this.sliceFill;
    }

    /// <summary>
    /// 设置扇区边线的颜色。
    /// </summary>
    public void SliceFill(ArgbColor value)
    {
        this.sliceFill = value;
    }

    /// <summary>
    /// 获取或设置扇区分隔线的宽度。
    /// </summary>
    public double StrokeWidth()
    {
        return this.strokeWidth;
    }

    /// <summary>
    /// 获取或设置扇区分隔线的宽度。
    /// </summary>
    public void StrokeWidth(double value)
    {
        this.strokeWidth = value;
    }

    /// <summary>
    /// 获取引线起点与扇区外缘的距离。
    /// </summary>
    public double LeaderGap()
    {
        return this.leaderGap;
    }

    /// <summary>
    /// 设置引线起点与扇区外缘的距离。
    /// </summary>
    public void LeaderGap(double value)
    {
        this.leaderGap = value;
    }

    /// <summary>
    /// 获取标签引线水平段的长度。
    /// </summary>
    public double LeaderLength()
    {
        return this.leaderLength;
    }

    /// <summary>
    /// 设置标签引线水平段的长度。
    /// </summary>
    public void LeaderLength(double value)
    {
        this.leaderLength = value;
    }

    /// <summary>
    /// 获取引线末端与标签之间的距离。
    /// </summary>
    public double LabelInset()
    {
        return this.labelInset;
    }

    /// <summary>
    /// 设置引线末端与标签之间的距离。
    /// </summary>
    public void LabelInset(double value)
    {
        this.labelInset = value;
    }

    /// <summary>
    /// 获取标签引线径向段的长度。
    /// </summary>
    public double LeaderElbow()
    {
        return this.leaderElbow;
    }

    /// <summary>
    /// 设置标签引线径向段的长度。
    /// </summary>
    public void LeaderElbow(double value)
    {
        this.leaderElbow = value;
    }

    /// <summary>
    /// 获取数据源中数值字段的名称。
    /// </summary>
    public string ValueMember()
    {
        return this.valueMember;
    }

    /// <summary>
    /// 设置数据源中数值字段的名称。
    /// </summary>
    public void ValueMember(string value)
    {
        this.valueMember = value;
    }

    /// <summary>
    /// 返回指定点所在扇区的命中结果。
    /// </summary>
    /// <param name="point">要检测的点。</param>
    /// <param name="interpolate">是否插值。</param>
    public override HitResult FindCandidate(Point2D point, bool interpolate)
    {
        for (int i = 0; i < this.slicePolygons.Count; i++)
        {
            // slicePolygons is filled by Write in slice order, so a hit at index i maps straight
            // to slices[i] and to source item i.
            if (Geometry.IsPointInPolygon(point, this.slicePolygons[i]))
            {
                var item = this.slices[i];
                int pointSeriesIndex = i;
                object pointDataItem = this.GetItem(pointSeriesIndex);
                HitResult result = new HitResult();
                result.SetSeries(this);
                result.SetPosition(point);
                result.SetItem(pointDataItem);
                double index = pointSeriesIndex;
                result.SetIndex(index);
                // Template arguments are the series label, the slice text, its weight and its
                // share as a fraction, so weights 30 and 70 give the first slice a share of 0.3
                // rather than 30.
                object[] obj = new object[]
                {
                    this.GetLabel(),
                    item.Text(),
                    item.Weight(),
                    item.Weight() / this.total
                };

                result.SetText(FormatHelpers.FormatTemplate(this.GetCulture(), this.GetTitle(), item, obj));
                return result;
            }
        }

        return null;
    }

    /// <summary>
    /// 渲染饼图的扇区。
    /// </summary>
    /// <param name="context">表示渲染操作的 <see cref="RenderContext"/> 上下文。</param>
    public override void Write(RenderContext context)
    {
        // Clearing first keeps hit testing in step with the latest draw, even when the early
        // returns below draw nothing.
        this.slicePolygons.Clear();
        if (this.Slices2().Count == 0)
        {
            return;
        }
        this.total = this.slices.Sum(new Func<TextLabel, double>(item => item.Weight()));
        // A zero sum would make every share a division by zero, and a NaN sum (an item without a value)
        // would never reach endAngle, so nothing is drawn.
        if (Math.Abs(this.total) < double.Epsilon || double.IsNaN(this.total))
        {
            return;
        }
        Bounds plotArea = this.GetHost().GetPlotArea();
        // The chart fits the smaller side of the plot area, so a 400 by 300 area gives radius 150
        // centered in the area.
        double radius = Math.Min(plotArea.Width(), plotArea.Height()) / 2d;
        // With the defaults (OuterRadius 1, InnerRadius 0, RadialGap 0) the outer arc uses the
        // full radius and there is no hole.
        double outerArcRadius = radius * (this.OuterRadius() - this.InnerRadius());
        double innerArcRadius = radius * this.RadialGap();
        double angle = this.StartAngle();
        double centerX = (plotArea.Left() + plotArea.Right()) * 0.5;
        double centerY = (plotArea.Bottom() + plotArea.Top()) * 0.5;
        var center = new Point2D(centerX, centerY);
        foreach (TextLabel item in this.slices)
        {
            List<Point2D> outerPoints = new List<Point2D>();
            List<Point2D> innerPoints = new List<Point2D>();
            // Each slice gets its share of SweepAngle, so weights 30 and 70 over 360 degrees give
            // 108 and 252 degrees.
            double sliceAngle = item.Weight() / this.total * this.SweepAngle();
            double endAngle = angle + sliceAngle;
            // Only slices whose bound flag was true are pushed outward, by InnerRadius times the
            // radius along the slice's middle angle.
            double offset = item.IsVisible() ? (this.InnerRadius() * radius) : 0;
            double midAngle = angle + sliceAngle / 2d;
            double midRadians = midAngle * Math.PI / 180.0;
            var sliceCenter = new Point2D(center.X() + offset * Math.Cos(midRadians), center.Y() + offset * Math.Sin(midRadians));
            // Samples the arc every ArcStep degrees and clamps the last sample to endAngle. With
            // start 0, step 1 and a 2.5 degree slice this gives points at 0, 1, 2 and 2.5. Because
            // angle is left at endAngle, the next slice starts exactly where this one ended. The
            // loop ends only once angle reaches endAngle, so it relies on a positive ArcStep.
            while (true)
            {
                bool isLast = false;
                if (angle >= endAngle)
                {
                    angle = endAngle;
                    isLast = true;
                }

                double radians = angle * Math.PI / 180.0;
                var outerPoint = new Point2D(sliceCenter.X() + outerArcRadius * Math.Cos(radians), sliceCenter.Y() + outerArcRadius * Math.Sin(radians));
                outerPoints.Add(outerPoint);
                var innerPoint = new Point2D(sliceCenter.X() + innerArcRadius * Math.Cos(radians), sliceCenter.Y() + innerArcRadius * Math.Sin(radians));
                // Inner points are kept only when there is a hole or an offset; with an offset but
                // no hole, every inner point sits on sliceCenter.
                if (innerArcRadius + offset > 0)
                {
                    innerPoints.Add(innerPoint);
                }

                if (isLast)
                {
                    break;
                }

                angle += this.ArcStep();
            }

            // Reversing makes the inner arc run back from end angle to start angle, so outer plus
            // inner points form one closed outline without crossing.
            innerPoints.Reverse();
            if (innerPoints.Count == 0)
            {
                // With no hole and no offset the outline returns through the center, giving a
                // plain wedge.
                innerPoints.Add(sliceCenter);
            }

            // Repeating the first outer point closes the outline back to its start.
            innerPoints.Add(outerPoints[0]);
            List<Point2D> polygon = outerPoints;
            polygon.AddRange(innerPoints);
            context.DrawPointGroups(polygon, item.ResolvedTint(), this.SliceFill(), this.StrokeWidth(), null, Alignment3.Bevel, false);
            this.slicePolygons.Add(polygon);
            if (this.LabelFormat() != null)
            {
                // Format arguments are weight, text and share as a percentage, so {2} shows 30 for
                // a weight of 30 out of 100.
                string text = string.Format(this.LabelFormat(), item.Weight(), item.Text(), item.Weight() / this.total * 100.0);
                // Slices on the right half (cosine of the middle angle positive) get leaders and
                // text running right and left-aligned, while those on the left half run left and
                // are right-aligned.
                int sign = Math.Sign(Math.Cos(midRadians));
                // The leader runs outward from the outer arc plus LeaderGap, along the middle
                // angle for LeaderElbow, then horizontally for LeaderLength. The text sits a
                // further LabelInset beyond that.
                var leaderStart = new Point2D(sliceCenter.X() + (outerArcRadius + this.LeaderGap()) * Math.Cos(midRadians), sliceCenter.Y() + (outerArcRadius + this.LeaderGap()) * Math.Sin(midRadians));
                var leaderElbow = new Point2D(leaderStart.X() + this.LeaderElbow() * Math.Cos(midRadians), leaderStart.Y() + this.LeaderElbow() * Math.Sin(midRadians));
                var leaderEnd = new Point2D(leaderElbow.X() + this.LeaderLength() * sign, leaderElbow.Y());
                context.DrawPoints(new List<Point2D>
                {
                    leaderStart,
                    leaderElbow,
                    leaderEnd
                }, this.CreateStyle(), 1.0, null, Alignment3.Bevel, false);
                var labelPoint = new Point2D(leaderEnd.X() + this.LabelInset() * sign, leaderEnd.Y());
                context.DrawText(labelPoint, text, this.CreateStyle(), this.ResolveFormat(), this.ResolveNumericValue(), this.GetWidth(), 0.0, (sign > 0) ? HorizontalAlign.Left : HorizontalAlign.Right, VerticalAlign.Middle, default(LabelStyle?));
            }

            if (this.ValueFormat() != null)
            {
                ArgbColor labelColor = this.LabelStyle();
                // An empty LabelStyle color turns off the in-slice value even when ValueFormat is
                // set.
                if (!labelColor.IsEmpty())
                {
                    string valueText = string.Format(this.ValueFormat(), item.Weight(), item.Text(), item.Weight() / this.total * 100.0);
                    // Blends linearly between the inner and outer arc radii, so with a blend of
                    // 0.5, no hole and an outer arc of 100 the text sits 50 from the slice center.
                    double labelRadius = innerArcRadius * (1.0 - this.LabelBlend()) + outerArcRadius * this.LabelBlend();
                    var valuePoint = new Point2D(sliceCenter.X() + labelRadius * Math.Cos(midRadians), sliceCenter.Y() + labelRadius * Math.Sin(midRadians));
                    double rotation = 0.0;
                    // Rotated text follows the middle angle, turned a further 180 degrees on the
                    // left half so it does not read upside down, so a middle angle of 150 gives
                    // 330.
                    if (this.RotateLabels())
                    {
                        rotation = midAngle;
                        if (Math.Cos(midRadians) < 0)
                        {
                            rotation += 180;
                        }
                    }

                    labelColor = this.LabelStyle();
                    // A white LabelStyle falls back to the series' own style rather than drawing
                    // white text.
                    var textColor = labelColor.IsWhite() ? this.CreateStyle() : this.LabelStyle();
                    context.DrawText(valuePoint, valueText, textColor, this.ResolveFormat(), this.ResolveNumericValue(), this.GetWidth(), rotation, HorizontalAlign.Center, VerticalAlign.Middle, default(LabelStyle?));
                }
            }
        }
    }

    /// <summary>
    /// Draws nothing for the given bounds; pie drawing happens only in Write, which takes its size
    /// from the host's plot area.
    /// </summary>
    public override void WriteWith(RenderContext context, Bounds bounds)
    {
    }

    protected internal override bool CanRead()
    {
        return false;
    }

    protected internal override void ReadHeader()
    {
    }

    protected internal override bool TryReadChunk(Element3 element)
    {
        return false;
    }

    /// <summary>
    /// 为需要默认颜色的扇区设置颜色。
    /// </summary>
    protected internal override void Reset2()
    {
        // Only slices whose tint is white are recolored, so the NearTransparentBlack default set
        // by Finish for a missing color member is left as it is.
        foreach (TextLabel item in this.slices)
        {
            ArgbColor tint = item.Tint();
            if (tint.IsWhite())
            {
                item.Color(this.GetHost().GetDefaultColor());
            }
        }
    }

    protected internal override void ReadData()
    {
    }

    /// <summary>
    /// 加载饼图数据。
    /// </summary>
    /// <remarks>从数据源绑定数据，为每个数据点初始化 <see cref="TextLabel"/> 对象。</remarks>
    protected internal override void Finish()
    {
        // Without source items the previous slices are kept unchanged.
        if (this.GetSourceItems() == null)
        {
            return;
        }
        this.slices.Clear();
        DataBinder<TextLabel> binder = new DataBinder<TextLabel>();
        // Column order fixes the positions read in the factory below: label, value, color and flag
        // at indexes 0 to 3. A missing value becomes NaN, which makes Write's total NaN and skips
        // drawing.
        binder.AddColumn<string>(this.LabelMember(), null);
        binder.AddColumn<double>(this.ValueMember(), double.NaN);
        binder.AddColumn<ArgbColor>(this.ColorMember(), NamedColors.NearTransparentBlack);
        binder.AddColumn<bool>(this.FlagMember(), false);
        binder.Fill(this.slices, this.GetSourceItems(), dataItems =>
        {
            var slice = new TextLabel((string)dataItems[0], (double)dataItems[1]);
            slice.Tint((ArgbColor)dataItems[2]);
            // The bound flag becomes IsVisible, which Write reads to decide whether the slice is
            // offset outward.
            slice.IsVisible((bool)dataItems[3]);
            return slice;
        });
    }

    protected internal override void Close()
    {
    }

    /// <summary>
    /// Outlines from the last Write, one per slice in slice order, used by FindCandidate for
    /// point-in-polygon tests.
    /// </summary>
    private List<IList<Point2D>> slicePolygons = new List<IList<Point2D>>();
}
