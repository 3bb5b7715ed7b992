using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Xunit;

public class RenderTests
{
    // Draws on a white 100x100 bitmap through the chart's GDI+ render context.
    private static Bitmap Draw(Action<GraphicsRenderer> draw)
    {
        var bitmap = new Bitmap(100, 100);
        using (var graphics = Graphics.FromImage(bitmap))
        using (var renderer = new GraphicsRenderer(graphics))
        {
            graphics.Clear(Color.White);
            draw(renderer);
        }
        return bitmap;
    }

    private static bool IsBlack(Color c) => c.R < 64 && c.G < 64 && c.B < 64 && c.A == 255;

    private static bool IsWhite(Color c) => c.R == 255 && c.G == 255 && c.B == 255;

    [Fact]
    public void LinesDrawSolidOrDashedByTheirLineStyle()
    {
        using (var bitmap = Draw(rc =>
        {
            rc.DrawPoints(new[] { new Point2D(10, 20), new Point2D(90, 20) }, NamedColors.Black, 2, DashPatterns.GetDashArray(Alignment.Solid), Alignment3.Miter, true);
            rc.DrawPoints(new[] { new Point2D(10, 60), new Point2D(90, 60) }, NamedColors.Black, 2, DashPatterns.GetDashArray(Alignment.Dash), Alignment3.Miter, true);
            // A line with fewer than two points, or with no visible stroke, draws nothing.
            rc.DrawPoints(new[] { new Point2D(10, 80), new Point2D(90, 80) }, NamedColors.Transparent, 2, null, Alignment3.Miter, true);
        }))
        {
            int solidGaps = 0, dashGaps = 0, dashInk = 0;
            for (int x = 12; x < 88; x++)
            {
                solidGaps += IsBlack(bitmap.GetPixel(x, 20)) ? 0 : 1;
                if (IsWhite(bitmap.GetPixel(x, 60)))
                    dashGaps++;
                else
                    dashInk++;
                Assert.True(IsWhite(bitmap.GetPixel(x, 80)));
            }
            Assert.Equal(0, solidGaps);
            Assert.True(dashGaps > 5 && dashInk > dashGaps, $"dash {dashInk}, gap {dashGaps}");
            Assert.True(IsWhite(bitmap.GetPixel(50, 30)));
        }
    }

    [Fact]
    public void ClipKeepsLinesInsideItsRectangleUntilReset()
    {
        using (var bitmap = Draw(rc =>
        {
            // Bounds grow upward, and the renderer takes Bottom() as the top edge in pixels: this
            // clip covers x 0..40 and y 0..100.
            Assert.True(rc.CanDraw(new Bounds(0, 0, 40, 100)));
            rc.DrawPoints(new[] { new Point2D(10, 30), new Point2D(90, 30) }, NamedColors.Black, 2, null, Alignment3.Miter, true);
            rc.ResetClip();
            rc.DrawPoints(new[] { new Point2D(10, 70), new Point2D(90, 70) }, NamedColors.Black, 2, null, Alignment3.Miter, true);
        }))
        {
            Assert.True(IsBlack(bitmap.GetPixel(20, 30)));
            Assert.True(IsWhite(bitmap.GetPixel(41, 30)));
            Assert.True(IsWhite(bitmap.GetPixel(70, 30)));
            Assert.True(IsBlack(bitmap.GetPixel(70, 70)));
        }
    }

    [Fact]
    public void PolygonIsFilledInsideItsOutlineOnly()
    {
        using (var bitmap = Draw(rc =>
        {
            var triangle = new[] { new Point2D(10, 90), new Point2D(90, 90), new Point2D(50, 10) };
            rc.DrawPointGroups(triangle, NamedColors.Red, NamedColors.Transparent, 1, null, Alignment3.Miter, true);
            // The base class draws rectangles as closed polygons through the same call.
            rc.DrawRectangle(new Bounds(0, 0, 5, 5), NamedColors.Blue, NamedColors.Transparent, 0);
        }))
        {
            Color inside = bitmap.GetPixel(50, 60);
            Assert.Equal(Color.FromArgb(255, 255, 0, 0), inside);
            Assert.True(IsWhite(bitmap.GetPixel(15, 20)));
            Assert.True(IsWhite(bitmap.GetPixel(85, 20)));
            Assert.Equal(Color.FromArgb(255, 0, 0, 255), bitmap.GetPixel(2, 2));
            Assert.True(IsWhite(bitmap.GetPixel(8, 8)));
        }
    }

    // A context that cannot clip by itself, as the SVG one; it keeps the points of what it is
    // given to draw.
    private sealed class ShapeRecorder : ShapeRendererBase
    {
        public readonly List<Point2D[]> Shapes = new List<Point2D[]>();

        public override void DrawPoints(IList<Point2D> points, ArgbColor color, double lineWidth, double[] dashPattern, Alignment3 alignment, bool closed) => Shapes.Add(points.ToArray());

        public override void DrawPointGroups(IList<Point2D> points, ArgbColor lineColor, ArgbColor fillColor, double lineWidth, double[] dashPattern, Alignment3 alignment, bool closed) => Shapes.Add(points.ToArray());

        public override void DrawLabel(Point2D position, string text, ArgbColor color, string fontName, double fontSize, double rotation, double padding, HorizontalAlign horizontalAlign, VerticalAlign verticalAlign, LabelStyle? style)
        {
        }

        public override LabelStyle MeasureText(string text, string fontName, double fontSize, double maxWidth) => new LabelStyle(0, 0);
    }

    [Fact]
    public void WithoutAClipOfItsOwnTheContextGetsShapesClippedByHand()
    {
        var rc = new ShapeRecorder();
        var clip = new Bounds(10, 0, 80, 100);

        // A rectangle sticking out on both sides keeps both trims.
        rc.DrawClippedRect(clip, new Bounds(0, 20, 100, 20), NamedColors.Red, NamedColors.Black, 1);
        Assert.Equal(10, rc.Shapes[0].Min(p => p.X()));
        Assert.Equal(90, rc.Shapes[0].Max(p => p.X()));

        // A line is cut at the clip, and the callback sees the line as on a context that clips.
        rc.Shapes.Clear();
        var line = new[] { new Point2D(0, 50), new Point2D(50, 50), new Point2D(100, 50) };
        var rendered = new List<Point2D>();
        rc.DrawSimplifiedPolyline(clip, line, 0, NamedColors.Black, 1, null, Alignment3.Miter, true, null, rendered.AddRange);
        Assert.Equal(new[] { 10d, 50d, 90d }, rc.Shapes.Single().Select(p => p.X()));
        Assert.Equal(line, rendered);
    }

    [Fact]
    public void PresetPaletteIsTheEvenRampThroughItsColours()
    {
        ColorMap2 palette = PresetPalettes.FirstPalette();
        var stops = palette.GetStops();
        Assert.Equal(31, stops.Count);
        Assert.Equal(NamedColors.Blue, stops[0]);
        Assert.Equal(NamedColors.White, stops[15]);
        Assert.Equal(NamedColors.Red, stops[30]);
        // Stop 5 lies a third of the way from blue to white.
        Assert.InRange(stops[5].GetRed(), (byte)84, (byte)85);
        Assert.Equal(stops[5].GetRed(), stops[5].GetGreen());
        Assert.Equal(255, stops[5].GetBlue());
        Assert.Equal(stops, ColorMap2.CreateRamp(31, new[] { NamedColors.Blue, NamedColors.White, NamedColors.Red }).GetStops());
    }
}
