using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using UnitsNet;
using Xunit;

public class PulseChartTests
{
    private const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;

    private static Control Plot(PulseChart chart)
    {
        // "mn" is the chart's private plot control. The helpers below draw and scroll it directly.
        return (Control)typeof(PulseChart).GetField("mn", Private).GetValue(chart);
    }

    private static Bitmap Draw(Control plot)
    {
        var bitmap = new Bitmap(plot.Width, plot.Height);
        plot.DrawToBitmap(bitmap, new Rectangle(Point.Empty, plot.Size));
        return bitmap;
    }

    /// <summary>
    /// Only exact ARGB matches count, so antialiased edge pixels are left out of the totals.
    /// </summary>
    private static int Count(Bitmap bitmap, Color color)
    {
        int count = 0;
        for (int x = 0; x < bitmap.Width; x++)
            for (int y = 0; y < bitmap.Height; y++)
                if (bitmap.GetPixel(x, y).ToArgb() == color.ToArgb())
                    count++;
        return count;
    }

    private static void Wheel(PulseChart chart, int delta)
    {
        // Calls the plot control's OnMouseWheel, which raises its MouseWheel event as a real wheel
        // would. A delta of 120 is one notch.
        typeof(Control).GetMethod("OnMouseWheel", Private)
            .Invoke(Plot(chart), new object[] { new MouseEventArgs(MouseButtons.None, 0, 10, 10, delta) });
    }

    private static string Range(PulseChart chart)
    {
        // Reads as "scale value", for example "Microseconds 100", with the range expressed in the
        // scale's own unit.
        return typeof(PulseChart).GetField("_displayTimeScale", Private).GetValue(chart) + " "
            + ((Duration)typeof(PulseChart).GetField("_displayRange", Private).GetValue(chart)).ToUnit(DurationUnit(chart)).Value;
    }

    private static UnitsNet.Units.DurationUnit DurationUnit(PulseChart chart)
    {
        // Any scale name not listed is taken as seconds.
        switch (typeof(PulseChart).GetField("_displayTimeScale", Private).GetValue(chart).ToString())
        {
            case "Nanoseconds": return UnitsNet.Units.DurationUnit.Nanosecond;
            case "Microseconds": return UnitsNet.Units.DurationUnit.Microsecond;
            case "Milliseconds": return UnitsNet.Units.DurationUnit.Millisecond;
            default: return UnitsNet.Units.DurationUnit.Second;
        }
    }

    [Fact]
    public void PulseChartWindowOpensFromTheMenuAndDrawsThePulseWithMarkersOnlyInLaboratoryMode()
    {
        using (var main = new MainForm())
        {
            main.Show();
            var view = (ToolStripMenuItem)main.MainMenuStrip.Items[0];
            // The second item of the first menu opens the pulse chart window.
            view.DropDownItems[1].PerformClick();
            var window = Application.OpenForms.OfType<MainForm2>().Single();
            try
            {
                // Lets the new window finish showing and docking before it is checked.
                Application.DoEvents();
                Assert.True(window.Visible);
                Assert.Same(main, window.DockPanel.FindForm());
                var chart = window.Controls.OfType<PulseChart>().Single();
                chart.SetTrainPulse(ElectricCurrent.FromAmperes(500), Duration.FromSeconds(10),
                    ElectricCurrent.FromAmperes(400), Duration.FromMicroseconds(20), Duration.FromMicroseconds(10),
                    Duration.FromMicroseconds(15));

                int laboratoryMarks, processingMarks;
                using (var drawn = Draw(Plot(chart)))
                {
                    // A broad pulse area must be drawn, not just an outline.
                    Assert.True(Count(drawn, Color.CornflowerBlue) > 100);
                    laboratoryMarks = Count(drawn, Color.White);
                }

                var modes = (ToolStripSplitButton)chart.Controls.OfType<ToolStrip>().Single().Items[0];
                // The second item of the mode button switches to processing mode.
                modes.DropDownItems[1].PerformClick();
                using (var drawn = Draw(Plot(chart)))
                    processingMarks = Count(drawn, Color.White);

                // Laboratory mode is "Line + Data Points": its filled circles add white to the axes and labels.
                Assert.True(laboratoryMarks > processingMarks + 50);
            }
            finally
            {
                // Closed in finally, so a failed assertion leaves no window open for later tests.
                window.Close();
            }
        }
    }

    [Fact]
    public void WheelMovesTheRangeByHundredUnitsAndChangesScaleAtBothEnds()
    {
        using (var chart = new PulseChart())
        {
            // A new chart starts at 100 microseconds.
            Assert.Equal("Microseconds 100", Range(chart));
            Wheel(chart, 120);
            Assert.Equal("Microseconds 200", Range(chart));
            Wheel(chart, -120);
            // 200 → 100 → 900: stepping below 100 moves to the finer scale.
            Wheel(chart, -120);
            // Below 100 units the next finer scale starts at 900.
            Assert.Equal("Nanoseconds 900", Range(chart));
            // Eight steps down take 900 to 100.
            for (int i = 0; i < 8; i++)
                Wheel(chart, -120);
            Assert.Equal("Nanoseconds 100", Range(chart));
            // 100 nanoseconds is the floor, so one more notch changes nothing.
            Wheel(chart, -120);
            Assert.Equal("Nanoseconds 100", Range(chart));

            // Nine steps up go 100 → 900, then past it to 100 microseconds.
            for (int i = 0; i < 9; i++)
                Wheel(chart, 120);
            Assert.Equal("Microseconds 100", Range(chart));
            for (int i = 0; i < 9; i++)
                Wheel(chart, 120);
            // Above 900 units the next coarser scale starts at 100.
            Assert.Equal("Milliseconds 100", Range(chart));
            // Eight steps reach 900 ms, one more reaches 100 s, then eight more reach 900 s.
            for (int i = 0; i < 17; i++)
                Wheel(chart, 120);
            Assert.Equal("Seconds 900", Range(chart));
            // 900 seconds is the ceiling.
            Wheel(chart, 120);
            Assert.Equal("Seconds 900", Range(chart));
        }
    }

    [Fact]
    public void PulseIsScaledToTheRangeAndClippedAtTheRightEdge()
    {
        using (var chart = new PulseChart())
        {
            // The 100 µs range spans 1000 pixels, 10 pixels per µs. y 500 is zero current and y 0
            // the 500 A maximum.
            var plot = new Rectangle(0, 0, 1000, 500);
            var points = typeof(PulseChart).GetMethod("GetPolygonPoints", Private);
            var marker = typeof(PulseChart).GetField("_progressMarker", Private);

            // 250 of 500 A sits at half height, y 250. The 40 µs pulse ends at x 400 and the 20 µs
            // after it at x 600, where the marker stands full height.
            chart.SetSinglePulse(ElectricCurrent.FromAmperes(500), Duration.FromSeconds(10),
                ElectricCurrent.FromAmperes(250), Duration.FromMicroseconds(40), Duration.FromMicroseconds(20));
            var fits = (Point[])points.Invoke(chart, new object[] { plot });
            Assert.Equal(new[] { new Point(0, 500), new Point(0, 250), new Point(400, 250), new Point(400, 500),
                new Point(600, 500) }, fits);
            Assert.Equal((600, 0, 600, 500), ((int, int, int, int))marker.GetValue(chart));

            // 60 + 60 µs run past the 100 µs range. The tail is cut at the right edge with that
            // point repeated, and the marker, now off the chart, is −1 throughout.
            chart.SetSinglePulse(ElectricCurrent.FromAmperes(500), Duration.FromSeconds(10),
                ElectricCurrent.FromAmperes(500), Duration.FromMicroseconds(60), Duration.FromMicroseconds(60));
            var clipped = (Point[])points.Invoke(chart, new object[] { plot });
            Assert.Equal(new[] { new Point(0, 500), new Point(0, 0), new Point(600, 0), new Point(600, 500),
                new Point(1000, 500), new Point(1000, 500) }, clipped);
            Assert.Equal((-1, -1, -1, -1), ((int, int, int, int))marker.GetValue(chart));
        }
    }
}
