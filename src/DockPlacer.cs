using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;

/// <summary>
/// Gives a drag the diamond shown over the pane under the cursor.
/// </summary>
internal sealed class DockPlacer : DockPanelExtender.IPaneIndicatorFactory
{
    public DockPanel.IPaneIndicator CreatePaneIndicator(ThemeBase theme)
    {
        return new PaneDiamond(theme);
    }

    /// <summary>
    /// The diamond is a cross of five cells on a 3 x 3 grid: the centre docks as a tab (Fill), the
    /// four arms dock to their side of the pane.
    /// </summary>
    [ToolboxItem(false)]
    private sealed class PaneDiamond : PictureBox, DockPanel.IPaneIndicator
    {
        private readonly Image normalImage;
        private readonly Image fillImage;
        private readonly GraphicsPath path = new GraphicsPath();
        private DockStyle status = DockStyle.None;

        public PaneDiamond(ThemeBase theme)
        {
            normalImage = theme.ImageService.Dockindicator_PaneDiamond;
            fillImage = theme.ImageService.Dockindicator_PaneDiamond_Fill;
            SizeMode = PictureBoxSizeMode.AutoSize;
            Image = normalImage;
            foreach (DockStyle side in new[] { DockStyle.Top, DockStyle.Left, DockStyle.Fill, DockStyle.Right, DockStyle.Bottom })
            {
                path.AddRectangle(GetCell(side));
            }
            Region = new Region(path);
        }

        public GraphicsPath DisplayingGraphicsPath
        {
            get { return path; }
        }

        public DockStyle Status
        {
            get
            {
                return status;
            }
            set
            {
                status = value;
                Image = status == DockStyle.None ? normalImage : fillImage;
            }
        }

        public DockStyle HitTest(Point pt)
        {
            if (!Visible)
            {
                return DockStyle.None;
            }
            pt = PointToClient(pt);
            foreach (DockStyle side in new[] { DockStyle.Top, DockStyle.Left, DockStyle.Fill, DockStyle.Right, DockStyle.Bottom })
            {
                if (GetCell(side).Contains(pt))
                {
                    return side;
                }
            }
            return DockStyle.None;
        }

        private Rectangle GetCell(DockStyle side)
        {
            int w = Width / 3;
            int h = Height / 3;
            switch (side)
            {
                case DockStyle.Top:
                    return new Rectangle(w, 0, w, h);
                case DockStyle.Left:
                    return new Rectangle(0, h, w, h);
                case DockStyle.Right:
                    return new Rectangle(2 * w, h, w, h);
                case DockStyle.Bottom:
                    return new Rectangle(w, 2 * h, w, h);
                default:
                    return new Rectangle(w, h, w, h);
            }
        }
    }
}
