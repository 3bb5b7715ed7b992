/*
 * Draws a pulse current profile as a stepped outline on a black chart inside a WinForms user
 * control. One of the three Set methods fills _points with (current, duration) segments. The paint
 * handler lays out the axes from font metrics. It then has GetPolygonPoints turn the segments into
 * screen points through XT and YT, which also records a progress marker that the handler draws
 * afterwards. The mouse wheel widens or narrows the visible time range and steps the time unit
 * between nanoseconds and seconds, and the toolbar menu decides whether data-point markers are
 * drawn.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using UnitsNet;

/// <summary>
/// Displays the pulse current control as a graph
/// </summary>
public sealed partial class PulseChart : UserControl
{
    /// <summary>
    /// Segments in play order: each is drawn as a flat step at its current for its duration,
    /// starting where the previous segment ended. Each Set method replaces the whole list.
    /// </summary>
    private readonly List<(ElectricCurrent, Duration)> _points = new List<(ElectricCurrent, Duration)>();

    /// <summary>
    /// Top of the Y scale: YT maps zero amperes to the plot bottom and this value to the plot top.
    /// It is also the text of the current labels, but none of the segments built by the Set methods
    /// uses it as a step height.
    /// </summary>
    private ElectricCurrent _pulseCurrent = ElectricCurrent.FromAmperes(500);
    private ElectricCurrent _baseCurrent;
    private Duration _baseTime;
    private Duration _riseTime;
    private Duration _fallTime;
    private Duration _holdTime;
    private Duration _closeTime;
    private Duration _sineTime;
    private PulseShape _type;
    private DisplayMode _mode;

    /// <summary>
    /// Subtracted from every time before XT places it on the X axis; GetPolygonPoints skips whole
    /// segments whose running start time is still below it.
    /// </summary>
    private Duration _programTime = Duration.Zero;
    /// <summary>
    /// With the default of 3, each data-point marker is a 7 by 7 pixel ellipse (2 * 3 + 1) centred
    /// on its point.
    /// </summary>
    private int _pointRadius = 3;

    /// <summary>
    /// Width of the X axis, read in whole units of _displayTimeScale; the default reads as 100 on
    /// the microsecond scale.
    /// </summary>
    private Duration _displayRange = Duration.FromMicroseconds(100);
    private TimeScale _displayTimeScale = TimeScale.Microseconds;
    /// <summary>
    /// Vertical line (x1, y1, x2, y2) written by GetPolygonPoints and read by mn_Paint right after
    /// that call. All -1 means the outline ran past the right edge, and then no line is drawn.
    /// </summary>
    private (int x1, int y1, int x2, int y2) _progressMarker;

    #region Designer Fields

    private IContainer components;
    private PictureBox mn;
    private ToolStrip mnToolStrip;
    private ToolStripSplitButton mnModeSelector;
    private ToolStripMenuItem lineLaboratoryModeToolStripMenuItem;
    private ToolStripMenuItem lineProcessingModeToolStripMenuItem;

    #endregion

    public PulseChart()
    {
        InitializeComponent();
        AppSettings.ApplyTheme(new[] { mnToolStrip });

        // Hooked on the picture box that the chart is painted on, so wheel turns over the chart
        // area change the time range.
        mn.MouseWheel += VisualisePulsePage_MouseWheel;

        // Default profile: 50 A for 15 µs, then 0 A for 15 µs, on a 500 A scale. The 10 s duration
        // goes into _baseTime, which none of the segments reads.
        SetSinglePulse(ElectricCurrent.FromAmperes(500), Duration.FromSeconds(10), ElectricCurrent.FromAmperes(50),
            Duration.FromMicroseconds(15), Duration.FromMicroseconds(15));
    }

    #region PulseDrawing

    /// <summary>
    ///     Gets the points that should be displayed, corresponding to the time on the X axis (the T-point) and the current on
    ///     the Y axis.
    /// </summary>
    /// <param name="someRect">pass in plot area (the graph axes)</param>
    /// <returns>points to plot</returns>
    private Point[] GetPolygonPoints(Rectangle someRect)
    {
        // With no segments it returns null and leaves _progressMarker as it was; mn_Paint then
        // stops before drawing the outline or marker.
        if (_points.Count == 0)
            return null;
        var time = Duration.Zero;
        // Opens the outline at the plot's bottom-left corner; DrawPolygon later joins the last
        // point back to it.
        var pts = new List<Point> {new Point(someRect.Left, someRect.Bottom)};

        foreach (var (current, duration) in _points)
        {
            // Segments starting before _programTime only advance the running time, so a segment
            // that is partly before it is dropped whole rather than clipped.
            if (time < _programTime)
                time += duration;
            else
            {
                // Each segment adds two points at its current, one at its start and one at its
                // end, so the outline jumps vertically between segments. Example for the default
                // pulse on a 100 µs range: 50 A from 0 to 15 µs sits at 10% of the plot height,
                // then 0 A from 15 to 30 µs lies on the bottom, ending 30% of the way across.
                pts.Add(new Point(XT(someRect, time), YT(someRect, current)));

                time += duration;
                // When a segment ends past the right edge, its step is cut at the edge and dropped
                // to the bottom-right corner, which closes the shape inside the plot; later
                // segments are not visited.
                if (XT(someRect, time) > someRect.Right)
                {
                    _progressMarker = (-1, -1, -1, -1); //dont draw
                    pts.Add(new Point(someRect.Right, YT(someRect, current)));
                    pts.Add(new Point(someRect.Right, someRect.Bottom));
                    return pts.ToArray();
                }

                pts.Add(new Point(XT(someRect, time), YT(someRect, current)));
            }
        }

        // The marker stands at the end time of the last segment and spans the full plot height.
        _progressMarker = (XT(someRect, time), someRect.Top, XT(someRect, time), someRect.Bottom);
        return pts.ToArray();
    }

    #endregion

    #region PlotHelp

    /// <summary>
    ///     Converts a duration to a whole number in the unit of the current display time scale
    /// </summary>
    /// <param name="duration">Duration to convert</param>
    /// <returns>Number of time scale units</returns>
    private int ConvertToTimeScale(Duration duration)
    {
        // Truncates toward zero, so 950.7 µs on the microsecond scale gives 950. A scale outside
        // the four members gives 0.
        switch (_displayTimeScale)
        {
            case TimeScale.Nanoseconds:
                return (int) duration.Nanoseconds;
            case TimeScale.Microseconds:
                return (int) duration.Microseconds;
            case TimeScale.Milliseconds:
                return (int) duration.Milliseconds;
            case TimeScale.Seconds:
                return (int) duration.Seconds;
            default:
                return 0;
        }
    }

    /// <summary>
    /// Turns a whole number of the active unit back into a Duration; the wheel handler uses it for
    /// its 100-unit steps.
    /// </summary>
    private Duration ConvertFromTimeScale(int number)
    {
        switch (_displayTimeScale)
        {
            case TimeScale.Nanoseconds:
                return Duration.FromNanoseconds(number);
            case TimeScale.Microseconds:
                return Duration.FromMicroseconds(number);
            case TimeScale.Milliseconds:
                return Duration.FromMilliseconds(number);
            case TimeScale.Seconds:
                return Duration.FromSeconds(number);
            default:
                return Duration.Zero;
        }
    }

    /// <summary>
    ///     Converts a current to a y point in the graph, scaled between zero and the pulse current
    /// </summary>
    /// <param name="plot">Plot area</param>
    /// <param name="current">Current to convert</param>
    /// <returns>yIndex as int</returns>
    private int YT(Rectangle plot, ElectricCurrent current)
    {
        // Linear map of 0 to the pulse current onto bottom to top, so Y falls as current rises.
        // Example: 500 A with a plot from y 10 to y 110 puts 50 A at 110 + (10 - 110) * 0.1 = 100.
        return (int) Interpolate(0, _pulseCurrent.Amperes, plot.Bottom, plot.Top, current.Amperes);
    }

    /// <summary>
    ///     Converts a time to an x point. The program time is subtracted from <paramref name="t" /> and the result is
    ///     scaled across the displayed range of the plot area <paramref name="plot" />.
    /// </summary>
    /// <param name="plot">Plot area</param>
    /// <param name="t">time to convert</param>
    /// <returns>xIndex as int</returns>
    private int XT(Rectangle plot, Duration t)
    {
        int num;
        // The offset from _programTime is truncated to whole units before scaling. Example: plot
        // from x 11 to x 400, a 100 µs range and t = 15.9 µs gives 15, and 11 + 389 * 0.15 =
        // 69.35, which casts to 69.
        switch (_displayTimeScale)
        {
            case TimeScale.Nanoseconds:
                num = (int) Interpolate(0, _displayRange.Nanoseconds, plot.Left, plot.Right,
                    (int) (t - _programTime).Nanoseconds);
                break;
            case TimeScale.Microseconds:
                num = (int) Interpolate(0, _displayRange.Microseconds, plot.Left, plot.Right,
                    (int) (t - _programTime).Microseconds);
                break;
            case TimeScale.Milliseconds:
                num = (int) Interpolate(0, _displayRange.Milliseconds, plot.Left, plot.Right,
                    (int) (t - _programTime).Milliseconds);
                break;
            case TimeScale.Seconds:
                num = (int) Interpolate(0, _displayRange.Seconds, plot.Left, plot.Right, (int) (t - _programTime).Seconds);
                break;
            default:
                num = 0;
                break;
        }

        return num;
    }

    public double Interpolate(double x0, double x1, double y0, double y1, double x)
    {
        // Maps x from the range x0 to x1 onto y0 to y1 in a straight line; values outside the
        // source range are extrapolated, not clamped.
        return y0 + (y1 - y0) * ((x - x0) / (x1 - x0));
    }

    #endregion

    /// <summary>
    /// Sets a single pulse to display
    /// </summary>
    /// <param name="pulseCurrent"></param>
    /// <param name="duration"></param>
    /// <param name="baseCurrent"></param>
    /// <param name="rise"></param>
    /// <param name="fall"></param>
    public void SetSinglePulse(
        ElectricCurrent pulseCurrent, Duration duration,
        ElectricCurrent baseCurrent, Duration rise, Duration fall)
    {
        _type = PulseShape.Single;

        _pulseCurrent = pulseCurrent;
        _baseTime = duration;
        _baseCurrent = baseCurrent;
        _riseTime = rise;
        _fallTime = fall;

        _holdTime = Duration.Zero;
        _closeTime = Duration.Zero;
        _sineTime = Duration.Zero;

        // The single pulse is two steps: the base current for the rise time, then zero for the
        // fall time. The pulse duration is not part of the outline.
        _points.Clear();
        _points.AddRange(new[]
        {
            (_baseCurrent, _riseTime),
            (ElectricCurrent.Zero, _fallTime)
        }); //sets up data
    }

    public void SetBurstPulse(ElectricCurrent pulseCurrent, Duration duration,
        ElectricCurrent baseCurrent, Duration rise, Duration fall, Duration hold, Duration close)
    {
        _type = PulseShape.Burst;
        _pulseCurrent = pulseCurrent;
        _baseTime = duration;
        _baseCurrent = baseCurrent;
        _riseTime = rise;
        _fallTime = fall;

        _holdTime = Duration.Zero;
        _holdTime = hold;
        _closeTime = close;

        // Four steps: the base current for the close time, then for the rise time, then zero for
        // the sine time and zero for the fall time. This method does not assign _sineTime, so the
        // third step keeps whatever the field already holds; SetSinglePulse sets it to zero.
        _points.Clear();
        _points.AddRange(new[]
        {
            (_baseCurrent, _closeTime),
            (_baseCurrent, _riseTime),
            (ElectricCurrent.Zero, _sineTime),
            (ElectricCurrent.Zero, _fallTime)
        });
    }

    public void SetTrainPulse(ElectricCurrent pulseCurrent, Duration duration,
        ElectricCurrent baseCurrent, Duration rise, Duration fall, Duration hold)
    {
        _type = PulseShape.Train;
        _pulseCurrent = pulseCurrent;
        _baseTime = duration;
        _baseCurrent = baseCurrent;
        _riseTime = rise;
        _fallTime = fall;

        _holdTime = Duration.Zero;
        _holdTime = hold;
        _closeTime = Duration.Zero;

        // Four steps: the base current for the hold time, then for the rise time, then zero for
        // the hold time again, and zero for the fall time.
        _points.Clear();
        _points.AddRange(new[]
        {
            (_baseCurrent, _holdTime), (_baseCurrent, _riseTime), (ElectricCurrent.Zero, _holdTime),
            (ElectricCurrent.Zero, _fallTime)
        });
    }

    private void VisualisePulsePage_MouseWheel(object sender, MouseEventArgs e)
    {
        var milliseconds = ConvertToTimeScale(_displayRange);

        // At 900 or more units, scrolling up moves to the next coarser unit and restarts at 100 of
        // it, so 900 µs becomes 100 ms. There is nothing coarser than Seconds, so there the
        // handler returns without repainting.
        if (milliseconds >= 900 && e.Delta > 0)
        {
            var ptc = _displayTimeScale + 1;
            if (!Enum.IsDefined(typeof(TimeScale), ptc))
                return;

            switch (_displayTimeScale = ptc)
            {
                case TimeScale.Nanoseconds:
                    _displayRange = Duration.FromNanoseconds(100);
                    break;
                case TimeScale.Microseconds:
                    _displayRange = Duration.FromMicroseconds(100);
                    break;
                case TimeScale.Milliseconds:
                    _displayRange = Duration.FromMilliseconds(100);
                    break;
                case TimeScale.Seconds:
                    _displayRange = Duration.FromSeconds(100);
                    break;
            }
        }
        else if ((milliseconds <= 100) && (e.Delta < 0))
        {
            // At 100 units or fewer, scrolling down moves to the next finer unit at 900 of it, so
            // 100 ms becomes 900 µs. There is nothing finer than Nanoseconds, so there the handler
            // returns unchanged.
            var ptc = _displayTimeScale - 1;
            if (!Enum.IsDefined(typeof(TimeScale), ptc))
                return;

            switch (_displayTimeScale = ptc)
            {
                case TimeScale.Nanoseconds:
                    _displayRange = Duration.FromNanoseconds(900);
                    break;
                case TimeScale.Microseconds:
                    _displayRange = Duration.FromMicroseconds(900);
                    break;
                case TimeScale.Milliseconds:
                    _displayRange = Duration.FromMilliseconds(900);
                    break;
                case TimeScale.Seconds:
                    _displayRange = Duration.FromSeconds(900);
                    break;
            }
        }
        else
        {
            //change the range by 100 units per wheel notch
            _displayRange += ConvertFromTimeScale(e.Delta / 120 * 100);
        }

        // Reached after every range change. In the plain step above, e.Delta / 120 is integer
        // division: one notch of 120 adds 100 units, -120 removes 100, and a delta smaller than
        // one notch changes nothing.
        Refresh();
    }

    private void mn_Paint(object sender, PaintEventArgs e)
    {
        var graphics = e.Graphics;

        var screenRect = new Rectangle(0, 0, mn.Width, mn.Height); //draw rectangle exactly the same size as the graph
        SizeF amp = graphics.MeasureString(string.Format("Current ({0})", _pulseCurrent.Unit),
            Font); //find the size of the 'current unit' string thingee
        SizeF style = graphics.MeasureString("Time", Font);
        SizeF size = graphics.MeasureString(_displayRange.ToString(), Font);

        // The left axis sits 10 px right of the width of the current label. The right axis leaves
        // room for the "Time" label. The bottom axis sits 1.5 label heights above the bottom edge
        // so that the axis labels fit beneath it.
        var x1 = (int) amp.Width + 10;
        // x2 is 8 px left of the left axis, so the line from x1 to x2 is a short tick off the top
        // of the left axis.
        var x2 = (int) amp.Width + 2;
        var y1 = (int) (amp.Height / 2) + 2;
        var x3 = screenRect.Right - (int) style.Width - 6;
        var y2 = screenRect.Bottom - (int) (amp.Height * 1.5);
        // y3 is half a label height below the bottom axis; the right axis is extended down to it.
        var y3 = screenRect.Bottom - (int) amp.Height;
        var iBase = amp.Width / 3;
        var adjust = x3 - size.Width;

        graphics.SmoothingMode = SmoothingMode.AntiAlias; //lovely to look at
        graphics.FillRectangle(Brushes.Black, screenRect); // background
        graphics.DrawLine(Pens.White, new Point(x1, y2), new Point(x3, y2)); //bottom line
        graphics.DrawLine(Pens.White, new Point(x1, y1), new Point(x3, y1)); //top line
        graphics.DrawLine(Pens.White, new Point(x3, y2), new Point(x3, y3)); //right line
        graphics.DrawLine(Pens.White, new Point(x1, y1), new Point(x1, y2)); //left line up range
        graphics.DrawLine(Pens.White, new Point(x3, y1), new Point(x3, y2)); //right line up range
        graphics.DrawLine(Pens.White, new Point(x1, y1), new Point(x2, y1)); //left line range

        graphics.DrawString(string.Format("Time"), Font, Brushes.White,
            new PointF(x3, y2)); //x label
        graphics.DrawString(string.Format("Current ({0})", _pulseCurrent.Unit), Font, Brushes.White, new PointF(0f, 2));
        graphics.DrawString(string.Format("0"), Font, Brushes.White,
            new PointF(x1, y2)); //0 label
        graphics.DrawString(string.Format("{0}", _displayRange), Font, Brushes.White,
            new PointF(adjust, y2)); // label with duration and adjustment so its not pushed off page
        graphics.DrawString(string.Format("{0}", _pulseCurrent), Font, Brushes.White, new PointF(iBase, 15));
        graphics.DrawString(string.Format("{0}", _pulseCurrent), Font, Brushes.White, new PointF(iBase, y2 - amp.Height));

        // The plot rectangle is inset one pixel inside the axis lines. This call must come before
        // _progressMarker is read below, because it sets the marker for this paint's rectangle.
        var pts = GetPolygonPoints(Rectangle.FromLTRB(x1 + 1, y1 + 1, x3 - 1, y2 - 1));
        if (pts == null)
            return;

        e.Graphics.DrawPolygon(Pens.CornflowerBlue, pts);

        if (_progressMarker.Item1 != -1)
            e.Graphics.DrawLine(Pens.Purple, _progressMarker.Item1, _progressMarker.Item2, _progressMarker.Item3,
                _progressMarker.Item4);

        // Markers are drawn only in laboratory mode ("Line + Data Points"), on top of the outline.
        if (_mode != DisplayMode.Laboratory)
            return;
        // Every outline point gets a marker, including the bottom-left starting corner.
        foreach (var pt in pts)
        {
            var location = new Rectangle(pt.X - _pointRadius, pt.Y - _pointRadius, 2 * _pointRadius + 1,
                2 * _pointRadius + 1);
            e.Graphics.FillEllipse(Brushes.White, location);
            e.Graphics.DrawEllipse(Pens.CornflowerBlue, location);
        }
    }

    /// <summary>
    /// Keeps the two menu items mutually exclusive and copies the chosen item's image onto the
    /// split button. Invalidate queues a repaint, so mn_Paint applies the new mode.
    /// </summary>
    private void lineLaboratoryModeToolStripMenuItem_Click(object sender, EventArgs e)
    {
        _mode = DisplayMode.Laboratory;
        lineLaboratoryModeToolStripMenuItem.Checked = true;
        lineProcessingModeToolStripMenuItem.Checked = false;

        mnModeSelector.Image = lineLaboratoryModeToolStripMenuItem.Image;

        mn.Invalidate();
    }

    /// <summary>
    /// In this mode mn_Paint returns after the outline and progress marker and draws no point
    /// markers.
    /// </summary>
    private void lineProcessingModeToolStripMenuItem_Click(object sender, EventArgs e)
    {
        _mode = DisplayMode.Processing;
        lineLaboratoryModeToolStripMenuItem.Checked = false;
        lineProcessingModeToolStripMenuItem.Checked = true;

        mnModeSelector.Image = lineProcessingModeToolStripMenuItem.Image;

        mn.Invalidate();
    }

    /// <summary>
    /// Designer components are disposed only on an explicit Dispose, not from a finalizer, before
    /// the base class releases the control.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
            components.Dispose();

        base.Dispose(disposing);
    }

    /// <summary>
    /// The range of time displayed on the time scale
    /// </summary>
    private enum TimeScale
    {
        /// <summary>
        /// Members must stay ordered from finest to coarsest, because the wheel handler moves
        /// between scales by adding or subtracting 1.
        /// </summary>
        Nanoseconds,
        Microseconds,
        Milliseconds,
        Seconds
    }

    #region Designer generated code

    /// <summary>
    ///     Required method for Designer support - do not modify
    ///     the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
        this.mnToolStrip = new System.Windows.Forms.ToolStrip();
        this.mn = new System.Windows.Forms.PictureBox();
        this.mnModeSelector = new System.Windows.Forms.ToolStripSplitButton();
        this.lineLaboratoryModeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.lineProcessingModeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.mnToolStrip.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this.mn)).BeginInit();
        this.SuspendLayout();
        // 
        // mnToolStrip
        // 
        this.mnToolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
        this.mnModeSelector});
        this.mnToolStrip.Location = new System.Drawing.Point(0, 0);
        this.mnToolStrip.Name = "mnToolStrip";
        this.mnToolStrip.Size = new System.Drawing.Size(554, 25);
        this.mnToolStrip.TabIndex = 1;
        this.mnToolStrip.Text = "toolStrip2";
        // 
        // mn
        // 
        this.mn.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
        this.mn.Dock = System.Windows.Forms.DockStyle.Fill;
        this.mn.Location = new System.Drawing.Point(0, 25);
        this.mn.Name = "mn";
        this.mn.Size = new System.Drawing.Size(554, 164);
        this.mn.TabIndex = 0;
        this.mn.TabStop = false;
        this.mn.Paint += new System.Windows.Forms.PaintEventHandler(this.mn_Paint);
        // 
        // mnModeSelector
        // 
        this.mnModeSelector.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
        this.lineLaboratoryModeToolStripMenuItem,
        this.lineProcessingModeToolStripMenuItem});
        this.mnModeSelector.Image = ImageResources.GetImageTwo();
        this.mnModeSelector.ImageTransparentColor = System.Drawing.Color.Magenta;
        this.mnModeSelector.Name = "mnModeSelector";
        this.mnModeSelector.Size = new System.Drawing.Size(93, 22);
        this.mnModeSelector.Text = "Mode";
        // 
        // lineLaboratoryModeToolStripMenuItem
        // 
        this.lineLaboratoryModeToolStripMenuItem.Checked = true;
        this.lineLaboratoryModeToolStripMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
        this.lineLaboratoryModeToolStripMenuItem.Image = ImageResources.GetImageTwo();
        this.lineLaboratoryModeToolStripMenuItem.Name = "lineLaboratoryModeToolStripMenuItem";
        this.lineLaboratoryModeToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
        this.lineLaboratoryModeToolStripMenuItem.Text = "Line + Data Points (Dash)";
        this.lineLaboratoryModeToolStripMenuItem.Click += new System.EventHandler(this.lineLaboratoryModeToolStripMenuItem_Click);
        // 
        // lineProcessingModeToolStripMenuItem
        // 
        this.lineProcessingModeToolStripMenuItem.Image = ImageResources.GetImageNine();
        this.lineProcessingModeToolStripMenuItem.Name = "lineProcessingModeToolStripMenuItem";
        this.lineProcessingModeToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
        this.lineProcessingModeToolStripMenuItem.Text = "Line Only";
        this.lineProcessingModeToolStripMenuItem.Click += new System.EventHandler(this.lineProcessingModeToolStripMenuItem_Click);
        // 
        // PulseChart
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.Controls.Add(this.mn);
        this.Controls.Add(this.mnToolStrip);
        this.Name = "VisualisePulsePage";
        this.Size = new System.Drawing.Size(554, 189);
        this.mnToolStrip.ResumeLayout(false);
        this.mnToolStrip.PerformLayout();
        ((System.ComponentModel.ISupportInitialize)(this.mn)).EndInit();
        this.ResumeLayout(false);
        this.PerformLayout();
    }

    #endregion
}
