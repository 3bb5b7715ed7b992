using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using OxyPlot.WindowsForms;
using Xunit;

public class PlotViewTests
{
    // The sample plot window and its plot view, shown and painted once.
    private static (DataListForm form, PlotView view) ShowSamples(short[] samples)
    {
        var form = new DataListForm(samples);
        form.Show();
        var view = (PlotView)typeof(DataListForm).GetField("plotView", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
        view.Refresh();
        return (form, view);
    }

    // Hands an input event to the view as Windows Forms does (OnMouseDown, OnMouseWheel, OnKeyDown ...).
    private static void Raise(PlotView view, string handler, EventArgs args)
    {
        typeof(PlotView).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { args.GetType() }, null).Invoke(view, new object[] { args });
    }

    private static MouseEventArgs Mouse(MouseButtons button, double x, double y, int clicks = 1, int delta = 0) =>
        new MouseEventArgs(button, clicks, (int)Math.Round(x), (int)Math.Round(y), delta);

    private static Element3 XAxis(PlotView view) => view.GetActualModel().GetDefaultXAxis();

    private static Element3 YAxis(PlotView view) => view.GetActualModel().GetDefaultYAxis();

    private static bool HasColorNear(Bitmap bitmap, double x, double y, Color expected)
    {
        for (int dx = -1; dx <= 1; dx++)
            for (int dy = -1; dy <= 1; dy++)
            {
                Color c = bitmap.GetPixel((int)Math.Round(x) + dx, (int)Math.Round(y) + dy);
                if (Math.Abs(c.R - expected.R) <= 40 && Math.Abs(c.G - expected.G) <= 40 && Math.Abs(c.B - expected.B) <= 40)
                    return true;
            }
        return false;
    }

    [Fact]
    public void DataListFormShowsItsSamplesWhereTheAxesSay()
    {
        short[] samples = { 0, 300, -200, 100, 250, -100 };
        var (form, view) = ShowSamples(samples);
        using (form)
        using (var bitmap = new Bitmap(view.Width, view.Height))
        {
            view.DrawToBitmap(bitmap, new Rectangle(Point.Empty, view.Size));
            Element3 x = XAxis(view), y = YAxis(view);
            Assert.InRange(x.GetActualMinimum(), -1d, 0d);
            Assert.InRange(x.GetActualMaximum(), 5d, 6d);
            Assert.InRange(y.GetActualMinimum(), -260d, -200d);
            Assert.InRange(y.GetActualMaximum(), 300d, 360d);
            // The line, in the model's first series colour, passes through every sample and
            // nowhere near the top left corner of the plot area.
            Color line = Color.FromArgb(0x4E, 0x9A, 0x06);
            for (int i = 0; i < samples.Length; i++)
                Assert.True(HasColorNear(bitmap, x.Transform(i), y.Transform(samples[i]), line), "sample " + i);
            Assert.Equal(Color.White.ToArgb(), bitmap.GetPixel((int)x.Transform(0.5), (int)y.Transform(280)).ToArgb());
        }
    }

    [Fact]
    public void TheWheelZoomsDraggingPansAndAClickShowsTheTracker()
    {
        var (form, view) = ShowSamples(Enumerable.Range(0, 100).Select(i => (short)(i * 10)).ToArray());
        using (form)
        {
            Element3 x = XAxis(view), y = YAxis(view);
            Point2D center = view.GetActualModel().GetPlotArea().Center();
            double atPointer = x.InverseTransform(center.X());
            double min = x.GetActualMinimum(), max = x.GetActualMaximum();

            // One notch in zooms by 1.12 around the value under the pointer.
            Raise(view, "OnMouseWheel", Mouse(MouseButtons.None, center.X(), center.Y(), 0, 120));
            Assert.Equal(atPointer + (min - atPointer) / 1.12, x.GetActualMinimum(), 6);
            Assert.Equal(atPointer + (max - atPointer) / 1.12, x.GetActualMaximum(), 6);
            view.Refresh();

            // Dragging with the right button moves the data with the pointer.
            min = x.GetActualMinimum();
            double yMin = y.GetActualMinimum();
            Raise(view, "OnMouseDown", Mouse(MouseButtons.Right, center.X(), center.Y()));
            Raise(view, "OnMouseMove", Mouse(MouseButtons.Right, center.X() + 30, center.Y()));
            Raise(view, "OnMouseMove", Mouse(MouseButtons.Right, center.X() + 60, center.Y() + 40));
            Raise(view, "OnMouseUp", Mouse(MouseButtons.Right, center.X() + 60, center.Y() + 40));
            Assert.Equal(min - 60 / x.GetScale(), x.GetActualMinimum(), 6);
            Assert.Equal(yMin - 40 / y.GetScale(), y.GetActualMinimum(), 6);
            view.Refresh();

            // A left click near the line shows the tracker on the nearest sample until the button
            // is let go.
            double sx = x.Transform(42), sy = y.Transform(420);
            Raise(view, "OnMouseDown", Mouse(MouseButtons.Left, sx + 3, sy + 4));
            HitResult hit = view.GetActualModel().GetTrackerHit();
            Assert.NotNull(hit);
            Assert.Equal(42d, hit.GetDataPoint().GetX());
            Assert.Equal(420d, hit.GetDataPoint().GetY());
            Raise(view, "OnMouseUp", Mouse(MouseButtons.Left, sx + 3, sy + 4));
            Assert.Null(view.GetActualModel().GetTrackerHit());
        }
    }

    [Fact]
    public void ModifierKeysPickTheirOwnBindingsAndKeysPanAndReset()
    {
        var (form, view) = ShowSamples(Enumerable.Range(0, 100).Select(i => (short)i).ToArray());
        using (form)
        {
            Element3 x = XAxis(view);
            double min = x.GetActualMinimum(), max = x.GetActualMaximum();
            Point2D center = view.GetActualModel().GetPlotArea().Center();

            // With Control the wheel is bound to the fine zoom: a tenth of the step, boosted three
            // times, so one notch gives 1 + 0.036.
            var controller = new ChartRegistry();
            var wheel = new IndexHolder();
            wheel.SetPosition(center);
            wheel.SetIndex(120);
            wheel.SetFlags(ChartModifierKeys.Control);
            Assert.True(controller.DispatchBof(view, wheel));
            Assert.Equal((max - min) / 1.036, x.GetActualMaximum() - x.GetActualMinimum(), 6);

            // A is the reset; the left arrow moves the data a tenth of the plot area to the left.
            Raise(view, "OnKeyDown", new KeyEventArgs(Keys.A));
            Assert.Equal(min, x.GetActualMinimum(), 6);
            view.Refresh();
            Raise(view, "OnKeyDown", new KeyEventArgs(Keys.Left));
            Assert.Equal(min + 0.1 * view.GetActualModel().GetPlotArea().Width() / x.GetScale(), x.GetActualMinimum(), 6);

            // A key with no binding leaves the axes alone.
            double panned = x.GetActualMinimum();
            Raise(view, "OnKeyDown", new KeyEventArgs(Keys.Q));
            Assert.Equal(panned, x.GetActualMinimum());

            // A view with no model still hands a bound key to its command.
            bool handled = false;
            BindingRegistrar.Register(controller, ChartKey.R, new ActionHandler<ProviderHolder>((r, c, args) => handled = true));
            var key = new ProviderHolder();
            key.SetProvider(ChartKey.R);
            using (var bare = new PlotView())
                controller.DispatchBfe(bare, key);
            Assert.True(handled);
        }
    }

    [Fact]
    public void TheZoomRectangleZoomsToWhatItCoversUnlessItIsTenUnitsOrLess()
    {
        var (form, view) = ShowSamples(Enumerable.Range(0, 100).Select(i => (short)i).ToArray());
        using (form)
        {
            Element3 x = XAxis(view), y = YAxis(view);
            double min = x.GetActualMinimum(), max = x.GetActualMaximum();
            double sx = x.Transform(20), sy = y.Transform(60);

            Raise(view, "OnMouseDown", Mouse(MouseButtons.Middle, sx, sy));
            Raise(view, "OnMouseMove", Mouse(MouseButtons.Middle, sx + 10, sy + 50));
            Raise(view, "OnMouseUp", Mouse(MouseButtons.Middle, sx + 10, sy + 50));
            view.Refresh();
            Assert.Equal(min, x.GetActualMinimum());
            Assert.Equal(max, x.GetActualMaximum());

            double ex = x.Transform(50), ey = y.Transform(30);
            Raise(view, "OnMouseDown", Mouse(MouseButtons.Middle, sx, sy));
            Raise(view, "OnMouseMove", Mouse(MouseButtons.Middle, ex, ey));
            Raise(view, "OnMouseUp", Mouse(MouseButtons.Middle, ex, ey));
            view.Refresh();
            Assert.InRange(x.GetActualMinimum(), 19.5, 20.5);
            Assert.InRange(x.GetActualMaximum(), 49.5, 50.5);
            Assert.InRange(y.GetActualMinimum(), 29.5, 30.5);
            Assert.InRange(y.GetActualMaximum(), 59.5, 60.5);
        }
    }
}
