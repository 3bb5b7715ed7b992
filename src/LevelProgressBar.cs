/*
 * Owner-drawn progress bar that paints its filled part in layers: a vertical
 * BackColor-ForeColor-BackColor band, a semi-transparent horizontal overlay, and a thin line at
 * each end. On OS versions below 6.2 it also adds a white gloss over the top 45%. All three
 * gradient brushes are sized to the current rectangle from GetFillBounds. They are therefore
 * rebuilt when a color changes, on resize and on every paint.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

public sealed class LevelProgressBar : ProgressBar
{
    private LinearGradientBrush backgroundBrush;
    private LinearGradientBrush bgStrip2Brush;
    private LinearGradientBrush bgStripBrush;
    private readonly Pen borderPen;
    /// <summary>
    /// Starts true and is cleared in the constructor for OS version 6.2 or later, so the gloss is
    /// drawn only on earlier versions.
    /// </summary>
    private bool vistaAndHigher = true;

    public LevelProgressBar()
    {
        // UserPaint routes all drawing to OnPaint, and OptimizedDoubleBuffer avoids flicker from
        // the layered fills.
        SetStyle(ControlStyles.UserPaint | ControlStyles.OptimizedDoubleBuffer, true);
        // These assignments run the overridden setters, so brushes exist before the first paint;
        // borderPen is still null here, but RebuildBrushes never touches it.
        ForeColor = Color.Green;
        BackColor = Color.DarkGreen;
        borderPen = new Pen(Color.FromArgb(80, SystemColors.ActiveBorder));
        if (Environment.OSVersion.Version.Major > 6 || (Environment.OSVersion.Version.Major == 6 && Environment.OSVersion.Version.Minor >= 2))
        {
            vistaAndHigher = false;
        }
    }

    public override Color BackColor
    {
        get
        {
            return base.BackColor;
        }
        set
        {
            base.BackColor = value;
            RebuildBrushes();
            Invalidate();
        }
    }

    public override Color ForeColor
    {
        get
        {
            return base.ForeColor;
        }
        set
        {
            base.ForeColor = value;
            RebuildBrushes();
            Invalidate();
        }
    }

    public void RebuildBrushes()
    {
        // The old brushes are disposed only after their replacements exist; the null ones from the
        // first call are skipped.
        Brush[] oldBrushes = { this.bgStripBrush, this.bgStrip2Brush, this.backgroundBrush };
        Rectangle area = GetFillBounds();

        // The gloss covers the top 45% of the fill height; for example, a height of 22 gives 9.9,
        // truncated to 9 pixels.
        Rectangle highlightArea = new Rectangle(1, 1, area.Width, (int)Math.Round(Math.Truncate(area.Height * 0.45)));

        this.bgStripBrush = new LinearGradientBrush(area, BackColor, ForeColor, LinearGradientMode.Vertical)
        {
            InterpolationColors = new ColorBlend()
            {
                Positions = new float[] { 0.0F, 0.55F, 1.0F },
                Colors = new Color[] { BackColor, ForeColor, BackColor }
            }
        };
        this.bgStrip2Brush = new LinearGradientBrush(area, ForeColor, BackColor, LinearGradientMode.Horizontal)
        {
            InterpolationColors = new ColorBlend()
            {
                Positions = new float[] { 0.0F, 0.35F, 0.65F, 1.0F },
                Colors = new Color[] { Color.FromArgb(200, ForeColor), Color.FromArgb(100, BackColor), Color.FromArgb(100, BackColor), Color.FromArgb(200, ForeColor) }
            },
            GammaCorrection = true
        };
        this.backgroundBrush = new LinearGradientBrush(highlightArea, Color.White, Color.White, LinearGradientMode.Vertical)
        {
            InterpolationColors = new ColorBlend()
            {
                Positions = new float[] { 0.0F, 0.3F, 1.0F },
                Colors = new Color[] { Color.FromArgb(120, Color.White), Color.FromArgb(110, Color.White), Color.FromArgb(80, Color.White) }
            },
            GammaCorrection = true
        };
        foreach (Brush old in oldBrushes)
        {
            old?.Dispose();
        }
    }

    protected override void OnPaint(PaintEventArgs e)
    {
        Rectangle baseRectangle = new Rectangle(0, 0, Width, Height);
        Rectangle barRectangle = GetFillBounds();
        Rectangle backgroundRectangle = new Rectangle(1, 1, barRectangle.Width, (int)Math.Round(Math.Truncate(barRectangle.Height * 0.45)));

        if (ProgressBarRenderer.IsSupported)
        {
            ProgressBarRenderer.DrawHorizontalBar(e.Graphics, baseRectangle);
        }

        baseRectangle.Inflate(new Size(-2, -2));
        // Value can change without a resize, so the brushes are rebuilt for the current fill bounds.
        RebuildBrushes();
        e.Graphics.FillRectangle(this.bgStripBrush, barRectangle);
        e.Graphics.FillRectangle(this.bgStrip2Brush, barRectangle);
        // The lines sit at x=1 and at the fill's right edge, running from y=1 down to the fill
        // height.
        e.Graphics.DrawLine(this.borderPen, 1, 1, 1, barRectangle.Height);
        e.Graphics.DrawLine(this.borderPen, barRectangle.Width, 1, barRectangle.Width, barRectangle.Height);
        if (this.vistaAndHigher)
        {
            e.Graphics.FillRectangle(this.backgroundBrush, backgroundRectangle);
        }
    }

    public Rectangle GetFillBounds()
    {
        Rectangle rectangle = new Rectangle(0, 0, Width, Height);
        rectangle.Inflate(new Size(-1, -1));
        // The width scales by Value/Maximum; for example, Width 202 shrinks to 200 after Inflate,
        // and Value 30 of Maximum 100 then gives 60.
        rectangle.Width = (int)(rectangle.Width * ((double)Value / Maximum));
        if (rectangle.Width == 0)
        {
            rectangle.Width = 1; // Can't draw rec with width of 0.
        }

        return rectangle;
    }

    protected override void OnSizeChanged(EventArgs e)
    {
        base.OnSizeChanged(e);

        // The gradient bounds come from the fill rectangle, which depends on the control size.
        RebuildBrushes();
    }
}
