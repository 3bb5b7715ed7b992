using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Xunit;

public class ChartModelTests
{
    // Updates the model and renders it onto a white bitmap through the GDI+ render context, as a
    // plot view does when it paints.
    private static Bitmap Render(Document2 model, int width, int height)
    {
        var bitmap = new Bitmap(width, height);
        using (var graphics = Graphics.FromImage(bitmap))
        using (var renderer = new GraphicsRenderer(graphics))
        {
            graphics.Clear(Color.White);
            ((Element2)model).Update(true);
            ((Element2)model).Render(renderer, width, height);
        }
        return bitmap;
    }

    private static bool IsNear(Color c, ArgbColor expected, int tolerance = 40) =>
        Math.Abs(c.R - expected.GetRed()) <= tolerance && Math.Abs(c.G - expected.GetGreen()) <= tolerance && Math.Abs(c.B - expected.GetBlue()) <= tolerance;

    // True when a pixel within one of (x, y) has the colour: the line is two pixels wide and
    // anti-aliased, so its centre may fall between pixels.
    private static bool HasColorNear(Bitmap bitmap, double x, double y, ArgbColor expected)
    {
        for (int dx = -1; dx <= 1; dx++)
            for (int dy = -1; dy <= 1; dy++)
                if (IsNear(bitmap.GetPixel((int)Math.Round(x) + dx, (int)Math.Round(y) + dy), expected))
                    return true;
        return false;
    }

    [Fact]
    public void LineSeriesSamplesLandWhereTheAxesPutThem()
    {
        var model = new Document2();
        var line = new ChartSeries2();
        line.LineStyle(NamedColors.Red);
        double[] samples = { 3, 7, 2, 9, 4, 6, 1, 8 };
        for (int i = 0; i < samples.Length; i++)
            line.GetPoints().Add(new DoublePoint(i, samples[i]));
        model.GetSeries().Add(line);

        using (Bitmap bitmap = Render(model, 400, 300))
        {
            // The model added a bottom and a left axis for the series, ranged on its data.
            Element3 x = line.XAxis(), y = line.YAxis();
            Assert.Equal(AxisPosition.Bottom, x.GetPosition());
            Assert.Equal(AxisPosition.Left, y.GetPosition());
            Bounds area = model.GetPlotArea();
            Assert.True(area.Width() > 300 && area.Height() > 200, area.ToString());
            for (int i = 0; i < samples.Length; i++)
            {
                double sx = x.Transform(i), sy = y.Transform(samples[i]);
                Assert.InRange(sx, area.Left(), area.Right());
                Assert.InRange(sy, area.Bottom(), area.Top());
                Assert.True(HasColorNear(bitmap, sx, sy, NamedColors.Red), $"sample {i} at ({sx:0.0}, {sy:0.0})");
                Assert.Equal(new Point2D(sx, sy), line.ToScreenPoint(new DoublePoint(i, samples[i])));
            }
            // Halfway between samples 3 (y 9) and 4 (y 4) the line passes y 6.5; above it, the
            // plot area stays white.
            Assert.True(HasColorNear(bitmap, x.Transform(3.5), y.Transform(6.5), NamedColors.Red));
            Assert.True(IsNear(bitmap.GetPixel((int)x.Transform(3.5), (int)y.Transform(8.5)), NamedColors.White, 0));
        }
    }

    [Fact]
    public void AxisRangeComesFromTheDataUnlessSet()
    {
        var axis = new Axis();
        axis.SetPosition(AxisPosition.Bottom);
        // No data: the axis shows 0 to 100.
        axis.ApplyBounds();
        Assert.Equal(0, axis.GetActualMinimum());
        Assert.Equal(100, axis.GetActualMaximum());

        // Data 10..60, padded by 1 % of the range on each side; NaN and infinity are not data.
        axis.Include(10);
        axis.Include(60);
        axis.Include(double.NaN);
        axis.Include(double.PositiveInfinity);
        axis.ApplyBounds();
        Assert.Equal(9.5, axis.GetActualMinimum(), 9);
        Assert.Equal(60.5, axis.GetActualMaximum(), 9);

        // One value opens up to half its size on each side.
        axis.ResetDataRange();
        axis.Include(4);
        axis.ApplyBounds();
        Assert.True(axis.GetActualMinimum() < 4 && axis.GetActualMaximum() > 4);

        // A set minimum and maximum win over the data.
        axis.SetMinimum(0);
        axis.SetMaximum(50);
        axis.ApplyBounds();
        Assert.Equal(0, axis.GetActualMinimum());
        Assert.Equal(50, axis.GetActualMaximum());

        // A zoomed view wins over both, and Reset returns to them.
        axis.Zoom(20, 30);
        axis.ApplyBounds();
        Assert.Equal(20, axis.GetActualMinimum());
        axis.Reset();
        axis.ApplyBounds();
        Assert.Equal(0, axis.GetActualMinimum());
    }

    [Fact]
    public void TicksAreNiceStepsInsideTheRange()
    {
        var axis = new Axis();
        axis.SetPosition(AxisPosition.Bottom);
        axis.SetMinimum(0);
        axis.SetMaximum(1);
        axis.ApplyBounds();
        // 600 pixels with labels at least 60 apart allow 10 intervals: 0.1 each, minor 0.02.
        axis.ApplySettings(new Bounds(0, 0, 600, 400));
        Assert.Equal(0.1, axis.GetActualMajorStep(), 12);
        Assert.Equal(0.02, axis.GetActualMinorStep(), 12);
        axis.GetTickValues(out IList<double> labels, out IList<double> major, out IList<double> minor);
        Assert.Equal(new[] { 0, 0.1, 0.2, 0.3, 0.4, 0.5, 0.6, 0.7, 0.8, 0.9, 1.0 }, major);
        Assert.Same(major, labels);
        Assert.Equal(51, minor.Count);
        Assert.Equal("0.3", axis.Format(0.30000000000000004 - 4e-17).Replace(',', '.'));

        // A narrow axis gets fewer, wider steps: 100 pixels of 0..1 allow one interval.
        axis.ApplySettings(new Bounds(0, 0, 100, 400));
        Assert.Equal(1, axis.GetActualMajorStep());
        // A set step is kept whatever the length.
        axis.SetMajorStep(0.25);
        axis.ApplySettings(new Bounds(0, 0, 100, 400));
        axis.GetTickValues(out labels, out major, out minor);
        Assert.Equal(new[] { 0, 0.25, 0.5, 0.75, 1.0 }, major);
    }

    [Fact]
    public void AxesMapValuesToTheScreenAndBack()
    {
        var axis = new Axis();
        axis.SetPosition(AxisPosition.Left);
        axis.SetMinimum(0);
        axis.SetMaximum(10);
        axis.ApplyBounds();
        // Bounds count y upward: Bottom() is the top edge on screen (20) and Top() the bottom (220).
        axis.FitToBounds(new Bounds(50, 20, 300, 200));
        Assert.Equal(220, axis.Transform(0), 9);
        Assert.Equal(20, axis.Transform(10), 9);
        Assert.Equal(5, axis.InverseTransform(120), 9);

        // A polar point maps back to its radius and to its angle in the angle axis's degrees.
        var magnitude = new Plot();
        var angle = new ArcMetrics();
        magnitude.SetTransform(10, 0);
        angle.SetTransform(2, 5);
        magnitude.Center(new Point2D(100, 100));
        Point2D screen = magnitude.ToScreen(3, 30, angle);
        DoublePoint back = magnitude.ToGeographic(screen.X(), screen.Y(), angle);
        Assert.Equal(3, back.GetX(), 9);
        Assert.Equal(30, back.GetY(), 9);
    }

    // A heat map of a given 3x4 grid (x 0..2, y 0..3) on category axes, with a colour axis whose
    // palette runs from blue (low) to red (high), as the channel heat map window builds it.
    private static HeatMapSeries HeatMap(Document2 model, double[,] data)
    {
        var xAxis = new SplineModel();
        xAxis.SetKey("x");
        xAxis.SetPosition(AxisPosition.Bottom);
        model.GetAxes().Add(xAxis);
        var yAxis = new SplineModel();
        yAxis.SetKey("y");
        yAxis.SetPosition(AxisPosition.Left);
        model.GetAxes().Add(yAxis);
        var colors = new ChartAxis();
        colors.SetKey("c");
        colors.SetItems(ColorMap2.CreateRamp(2, new[] { NamedColors.Blue, NamedColors.Red }));
        model.GetAxes().Add(colors);
        var heatMap = new HeatMapSeries();
        heatMap.SetXAxisKey("x");
        heatMap.SetYAxisKey("y");
        heatMap.SetColorAxisKey("c");
        heatMap.SetInterpolate(false);
        heatMap.SetRenderMethod(RenderMethod.Rectangles);
        heatMap.SetX0(0);
        heatMap.SetX1(data.GetLength(0) - 1);
        heatMap.SetY0(0);
        heatMap.SetY1(data.GetLength(1) - 1);
        heatMap.SetData(data);
        model.GetSeries().Add(heatMap);
        return heatMap;
    }

    private static readonly double[,] Grid =
    {
        { 0, 0, 10, 0 },
        { 0, 10, 0, 0 },
        { 10, 0, 0, 10 },
    };

    [Fact]
    public void HeatMapCellsTakeThePaletteColourOfTheirValue()
    {
        var model = new Document2();
        HeatMapSeries heatMap = HeatMap(model, Grid);
        using (Bitmap bitmap = Render(model, 300, 300))
        {
            Element3 x = heatMap.XAxis(), y = heatMap.YAxis();
            // The category axes span half a cell past the first and last sample.
            Assert.Equal(-0.5, x.GetActualMinimum(), 9);
            Assert.Equal(2.5, x.GetActualMaximum(), 9);
            Assert.Equal(3.5, y.GetActualMaximum(), 9);
            for (int i = 0; i < 3; i++)
                for (int j = 0; j < 4; j++)
                {
                    Color pixel = bitmap.GetPixel((int)x.Transform(i), (int)y.Transform(j));
                    Assert.True(IsNear(pixel, Grid[i, j] > 5 ? NamedColors.Red : NamedColors.Blue, 8), $"cell {i},{j}: {pixel}");
                }
        }
    }

    [Fact]
    public void HeatMapHitTestFindsTheCellUnderThePoint()
    {
        var model = new Document2();
        HeatMapSeries heatMap = HeatMap(model, Grid);
        Render(model, 300, 300).Dispose();
        Element3 x = heatMap.XAxis(), y = heatMap.YAxis();
        // A point a little off the centre of cell (2, 1) snaps to that cell.
        HitResult hit = heatMap.FindCandidate(new Point2D(x.Transform(2.3), y.Transform(0.8)), false);
        Assert.NotNull(hit);
        Assert.Equal(new DoublePoint(2, 1), hit.GetDataPoint());
        Assert.Equal(new Point2D(x.Transform(2), y.Transform(1)), hit.GetPosition());
        Assert.Same(heatMap, hit.GetSeries());
        // Outside the grid there is no cell.
        Assert.Null(heatMap.FindCandidate(new Point2D(x.Transform(3), y.Transform(1)), false));
        // The model's own hit test reaches the series through its elements.
        FormatMatch match = model.GetSinkEntries(new HitTestArgs(new Point2D(x.Transform(0), y.Transform(3)), 5)).Single();
        Assert.Same(heatMap, match.Origin());
        Assert.Equal(new Point2D(x.Transform(0), y.Transform(3)), match.Destination());
    }
}
