using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

/// <summary>
/// The chart model: its axes, series and annotations, the defaults they fall back on (font, text colour, the
/// colour cycle for series), and the two passes that show it. Update brings the series' data and
/// the axes' ranges up to date; Render lays out the plot area inside the axes and draws the
/// background, grid lines, series, ticks and labels, title and legend.
/// </summary>
internal sealed class Document2 : EventRelay, Element2
{
    private static readonly ArgbColor[] DefaultColors =
    {
        ArgbColor.FromRgb(0x4E, 0x9A, 0x06), ArgbColor.FromRgb(0xC8, 0x8D, 0x00), ArgbColor.FromRgb(0xCC, 0x00, 0x00),
        ArgbColor.FromRgb(0x20, 0x4A, 0x87), ArgbColor.FromRgb(0x75, 0x50, 0x7B), ArgbColor.FromRgb(0x8F, 0x59, 0x02),
        ArgbColor.FromRgb(0x00, 0x80, 0x80), ArgbColor.FromRgb(0xF5, 0x79, 0x00), ArgbColor.FromRgb(0x5C, 0x35, 0x66),
        ArgbColor.FromRgb(0x2E, 0x34, 0x36), ArgbColor.FromRgb(0xEF, 0x29, 0x29), ArgbColor.FromRgb(0x72, 0x9F, 0xCF)
    };

    private const double Padding = 8d;
    private const double LegendSymbolWidth = 16d;

    private readonly PlotCollection<Element3> axes;
    private readonly PlotCollection<ImageCodecBase> series;
    private readonly PlotCollection<GeometryElement> geometries;
    private CultureInfo culture;
    private string defaultFont;
    private double defaultFontSize;
    private ArgbColor textColor;
    private ArgbColor background;
    private ArgbColor plotAreaBorderColor;
    private string title;
    private double titleFontSize;
    private Bounds plotArea;
    private double width;
    private double height;
    private int colorIndex;
    private bool dataUpdated;
    private Element3 defaultXAxis;
    private Element3 defaultYAxis;
    private IRenderable defaultColorAxis;
    private ArcMetrics defaultArc;
    private Plot defaultPlot;
    private Chart view;
    private HitResult trackerHit;

    public Document2()
    {
        axes = new PlotCollection<Element3>(this);
        series = new PlotCollection<ImageCodecBase>(this);
        geometries = new PlotCollection<GeometryElement>(this);
        culture = CultureInfo.CurrentCulture;
        defaultFont = "Segoe UI";
        defaultFontSize = 12d;
        textColor = NamedColors.Black;
        background = NamedColors.White;
        plotAreaBorderColor = NamedColors.Black;
        titleFontSize = 18d;
    }

    public PlotCollection<Element3> GetAxes() => axes;

    public PlotCollection<ImageCodecBase> GetSeries() => series;

    /// <summary>The annotations, drawn over the series.</summary>
    public PlotCollection<GeometryElement> GetGeometries() => geometries;

    public CultureInfo GetCulture() => culture;

    public void SetCulture(CultureInfo value) => culture = value;

    /// <summary>The font family of every text that sets none.</summary>
    public string GetDefaultFormat() => defaultFont;

    public void SetDefaultFormat(string value) => defaultFont = value;

    /// <summary>The font size of every text that sets none.</summary>
    public double GetDefaultNumericValue() => defaultFontSize;

    public void SetDefaultNumericValue(double value) => defaultFontSize = value;

    public ArgbColor GetTextColor() => textColor;

    public void SetTextColor(ArgbColor value) => textColor = value;

    public ArgbColor GetBackground() => background;

    public void SetBackground(ArgbColor value) => background = value;

    public string GetTitle() => title;

    public void SetTitle(string value) => title = value;

    /// <summary>The area inside the axes, as laid out by the last render.</summary>
    public Bounds GetPlotArea() => plotArea;

    public double GetWidth() => width;

    public double GetHeight() => height;

    public Element3 GetDefaultXAxis() => defaultXAxis;

    public Element3 GetDefaultYAxis() => defaultYAxis;

    public IRenderable GetDefaultColorAxis() => defaultColorAxis;

    /// <summary>The first angle axis of a polar chart; null when the model has none.</summary>
    public ArcMetrics GetArc() => defaultArc;

    /// <summary>The first magnitude axis of a polar chart; null when the model has none.</summary>
    public Plot GetPlot() => defaultPlot;

    public Chart GetView() => view;

    /// <summary>Attaches the view that shows the model; InvalidatePlot asks it to redraw.</summary>
    public void SetView(Chart value) => view = value;

    /// <summary>The axis with the key; null when none has it.</summary>
    public Element3 GetAxis(string key)
    {
        return axes.FirstOrDefault(axis => axis.GetKey() == key);
    }

    /// <summary>The next colour of the series colour cycle.</summary>
    public ArgbColor GetDefaultColor()
    {
        return DefaultColors[colorIndex++ % DefaultColors.Length];
    }

    /// <summary>Solid for the first round of the colour cycle, dashed for the second, and so on.</summary>
    public Alignment GetDefaultLineStyle()
    {
        return (colorIndex / DefaultColors.Length) % 2 == 0 ? Alignment.Solid : Alignment.Dash;
    }

    /// <summary>Asks the attached view to redraw, updating the data first when updateData is set.</summary>
    public void InvalidatePlot(bool updateData)
    {
        if (updateData)
        {
            dataUpdated = false;
        }
        if (view != null)
        {
            view.Document(updateData);
        }
    }

    /// <summary>Drops the zoom and pan of every axis.</summary>
    public void Reset()
    {
        foreach (Element3 axis in axes)
        {
            axis.Reset();
        }
    }

    /// <summary>Zooms every axis by the factor around the middle of the plot area; above 1 zooms in.</summary>
    public void Zoom(double factor)
    {
        Point2D center = plotArea.Center();
        foreach (Element3 axis in axes)
        {
            axis.ScaleAt(factor, axis.InverseTransform(axis.IsVertical() ? center.Y() : center.X()));
        }
    }

    /// <summary>Pans every axis by a distance in screen units.</summary>
    public void Resize(double dx, double dy)
    {
        foreach (Element3 axis in axes)
        {
            axis.Move(new Point2D(0d, 0d), new Point2D(dx, dy));
        }
    }

    /// <summary>The model as code (StringFormatter).</summary>
    public string ToText()
    {
        return new StringFormatter(this).GetOutput();
    }

    /// <summary>
    /// The series nearest the screen point, when its nearest point (on the line, or else a data
    /// point) lies within the limit; null otherwise. A series drawn later wins a tie.
    /// </summary>
    public ImageCodecBase FindNearestSeries(Point2D point, double limit)
    {
        ImageCodecBase nearest = null;
        double nearestDistance = limit;
        foreach (ImageCodecBase item in Enumerable.Reverse(VisibleSeries()))
        {
            HitResult hit = item.FindCandidate(point, true) ?? item.FindCandidate(point, false);
            if (hit == null)
            {
                continue;
            }
            double distance = point.DistanceTo(hit.GetPosition());
            if (distance < nearestDistance)
            {
                nearest = item;
                nearestDistance = distance;
            }
        }
        return nearest;
    }

    /// <summary>The tracker's hit, as the view shows it (null when hidden).</summary>
    public void SetTrackerHit(HitResult hit)
    {
        trackerHit = hit;
    }

    public HitResult GetTrackerHit() => trackerHit;

    protected override IEnumerable<FormatterBase> GetSinks()
    {
        return axes.Cast<FormatterBase>().Concat(VisibleSeries()).Concat(geometries);
    }

    private ImageCodecBase[] VisibleSeries()
    {
        return series.Where(item => item.GetIsTransparent()).ToArray();
    }

    /// <summary>
    /// Brings the model up to date: picks the default axes (adding a bottom and a left axis when a
    /// series needs them and there are none), lets each series find its axes, read its data (on the
    /// first update and when updateData is set), take its default colours and work out its range,
    /// then gives the ranges to the axes. The annotations find their axes too.
    /// </summary>
    public void Update(bool updateData)
    {
        lock (GetSyncLock())
        {
            ImageCodecBase[] visible = VisibleSeries();
            EnsureDefaultAxes(visible);
            foreach (ImageCodecBase item in visible.Where(item => item.CanRead()))
            {
                item.ReadHeader();
            }
            if (updateData || !dataUpdated)
            {
                foreach (ImageCodecBase item in visible)
                {
                    item.Finish();
                }
                dataUpdated = true;
            }
            foreach (ImageCodecBase item in visible)
            {
                item.Flush();
            }
            colorIndex = 0;
            foreach (ImageCodecBase item in visible)
            {
                item.Reset2();
            }
            foreach (ImageCodecBase item in visible)
            {
                item.Close();
            }
            foreach (Element3 axis in axes)
            {
                axis.ResetDataRange();
            }
            foreach (ImageCodecBase item in visible.Where(item => item.CanRead()))
            {
                item.ReadData();
            }
            foreach (GeometryElement geometry in geometries)
            {
                geometry.ResolveEndpoints();
            }
            foreach (Element3 axis in axes)
            {
                axis.Build(visible);
                axis.ApplyBounds();
                axis.Prepare();
            }
        }
    }

    private void EnsureDefaultAxes(ImageCodecBase[] visible)
    {
        defaultXAxis = axes.FirstOrDefault(axis => axis.IsHorizontal() && axis.SupportsNumbers());
        defaultYAxis = axes.FirstOrDefault(axis => axis.IsVertical() && axis.SupportsNumbers());
        defaultColorAxis = axes.OfType<IRenderable>().FirstOrDefault();
        defaultArc = axes.OfType<ArcMetrics>().FirstOrDefault();
        defaultPlot = axes.OfType<Plot>().FirstOrDefault();
        if (!visible.Any(item => item.CanRead()))
        {
            return;
        }
        if (defaultXAxis == null)
        {
            defaultXAxis = new Axis();
            defaultXAxis.SetPosition(AxisPosition.Bottom);
            axes.Add(defaultXAxis);
        }
        if (defaultYAxis == null)
        {
            defaultYAxis = new Axis();
            defaultYAxis.SetPosition(AxisPosition.Left);
            axes.Add(defaultYAxis);
        }
    }

    /// <summary>
    /// Draws the model into a width by height area: background, grid lines, the series clipped to
    /// the plot area, the annotations, the axes' ticks and labels, the plot area's border, the title
    /// and the legend.
    /// </summary>
    public void Render(RenderContext context, double width, double height)
    {
        lock (GetSyncLock())
        {
            this.width = width;
            this.height = height;
            if (!(width > 0d && height > 0d))
            {
                return;
            }
            if (background.IsVisible())
            {
                context.DrawRectangle(new Bounds(0d, 0d, width, height), background, NamedColors.Transparent, 0d);
            }
            UpdateLayout(context);
            foreach (Element3 axis in axes)
            {
                axis.Render(context, 0);
            }
            foreach (ImageCodecBase item in VisibleSeries())
            {
                item.Write(context);
            }
            foreach (GeometryElement geometry in geometries)
            {
                geometry.Render(context);
            }
            foreach (Element3 axis in axes)
            {
                axis.Render(context, 1);
            }
            context.DrawRectangle(plotArea, NamedColors.Transparent, plotAreaBorderColor, 1d);
            if (!string.IsNullOrEmpty(title))
            {
                context.DrawLabel(new Point2D(width / 2d, Padding), title, textColor, defaultFont, titleFontSize, 700d, 0d, HorizontalAlign.Center, VerticalAlign.Top, null);
            }
            RenderLegend(context);
            context.Prepare();
        }
    }

    /// <summary>
    /// Finds the plot area: the whole area less the padding and the title, less the space each
    /// edge's axes need. Axes on one edge stand side by side, each shifted out past the ones before.
    /// The axes then get their tick steps and transforms for the plot area.
    /// </summary>
    private void UpdateLayout(RenderContext context)
    {
        double top = Padding;
        if (!string.IsNullOrEmpty(title))
        {
            top += context.MeasureText(title, defaultFont, titleFontSize, 700d).Height() + Padding;
        }
        Bounds available = Bounds.FromCorners(Padding, top, Math.Max(Padding, width - Padding), Math.Max(top, height - Padding));
        foreach (Element3 axis in axes)
        {
            axis.ApplySettings(available);
        }
        Dictionary<AxisPosition, double> margins = new Dictionary<AxisPosition, double>
        {
            { AxisPosition.Left, 0d }, { AxisPosition.Right, 0d }, { AxisPosition.Top, 0d }, { AxisPosition.Bottom, 0d }
        };
        foreach (Element3 axis in axes)
        {
            if (!axis.IsHorizontal() && !axis.IsVertical())
            {
                continue;
            }
            axis.SetTierShift(margins[axis.GetPosition()]);
            margins[axis.GetPosition()] += axis.Measure(context);
        }
        double left = available.Left() + margins[AxisPosition.Left];
        double right = Math.Max(left, available.Right() - margins[AxisPosition.Right]);
        double screenTop = available.Bottom() + margins[AxisPosition.Top];
        double screenBottom = Math.Max(screenTop, available.Top() - margins[AxisPosition.Bottom]);
        plotArea = Bounds.FromCorners(left, screenTop, right, screenBottom);
        foreach (Element3 axis in axes)
        {
            axis.ApplySettings(plotArea);
            axis.FitToBounds(plotArea);
        }
    }

    /// <summary>
    /// Lists the series that have a title and are shown in the legend, one a line in the top right
    /// corner of the plot area: the series' own symbol, then its title.
    /// </summary>
    private void RenderLegend(RenderContext context)
    {
        ImageCodecBase[] entries = VisibleSeries().Where(item => item.GetIsCompressed() && !string.IsNullOrEmpty(item.GetLabel())).ToArray();
        if (entries.Length == 0)
        {
            return;
        }
        double lineHeight = context.MeasureText("X", defaultFont, defaultFontSize, 400d).Height();
        double textWidth = entries.Max(item => context.MeasureText(item.GetLabel(), defaultFont, defaultFontSize, 400d).Width());
        double x = plotArea.Right() - Padding - textWidth - LegendSymbolWidth - Padding / 2d;
        double y = plotArea.Bottom() + Padding;
        foreach (ImageCodecBase item in entries)
        {
            item.WriteWith(context, new Bounds(x, y, LegendSymbolWidth, lineHeight));
            context.DrawLabel(new Point2D(x + LegendSymbolWidth + Padding / 2d, y), item.GetLabel(), textColor, defaultFont, defaultFontSize, 400d, 0d, HorizontalAlign.Left, VerticalAlign.Top, null);
            y += lineHeight;
        }
    }
}
