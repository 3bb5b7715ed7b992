using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;

/// <summary>
/// The tab strip of a pane. Document tabs run along the top and the selected one carries a close
/// glyph when the window may close; tool-window tabs run along the bottom and show only while the pane holds more than one
/// window. Every tab takes the width its text needs; when they do not all fit, they shrink evenly.
/// </summary>
[ToolboxItem(false)]
internal sealed class WindowFrameImpl : DockPaneStripBase
{
    private const int TextPadding = 6;

    private const int TabGap = 1;

    private static readonly TextFormatFlags textFormat = TextFormatFlags.EndEllipsis | TextFormatFlags.SingleLine | TextFormatFlags.VerticalCenter | TextFormatFlags.NoPrefix;

    private int hoverIndex = -1;

    private bool closeHover;

    public WindowFrameImpl(DockPane pane) : base(pane)
    {
        SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
    }

    private sealed class FrameTab : Tab
    {
        public FrameTab(IDockContent content) : base(content)
        {
        }

        public Rectangle Bounds { get; set; }
    }

    private bool IsDocument
    {
        get { return Appearance == DockPane.AppearanceStyle.Document; }
    }

    private Font TextFont
    {
        get { return DockPane.DockPanel.Theme.Skin.DockPaneStripSkin.TextFont; }
    }

    private DockPanelColorPalette Palette
    {
        get { return DockPane.DockPanel.Theme.ColorPalette; }
    }

    private IImageService Images
    {
        get { return DockPane.DockPanel.Theme.ImageService; }
    }

    protected override Tab CreateTab(IDockContent content)
    {
        return new FrameTab(content);
    }

    /// <summary>
    /// A tool window with a single content, or an auto-hidden one, needs no tabs.
    /// </summary>
    protected override int MeasureHeight()
    {
        if (!IsDocument && (DockPane.IsAutoHide || Tabs.Count <= 1))
        {
            return 0;
        }
        return TextFont.Height + (IsDocument ? 10 : 6);
    }

    protected override void EnsureTabVisible(IDockContent content)
    {
        // Tabs shrink to fit, so every tab is always shown.
        Invalidate();
    }

    protected override int HitTest(Point point)
    {
        CalculateTabs();
        for (int i = 0; i < Tabs.Count; i++)
        {
            if (((FrameTab)Tabs[i]).Bounds.Contains(point))
            {
                return i;
            }
        }
        return -1;
    }

    protected override Rectangle GetTabBounds(Tab tab)
    {
        CalculateTabs();
        return ((FrameTab)tab).Bounds;
    }

    /// <summary>
    /// The tab and the pane's content area, in screen coordinates.
    /// </summary>
    public override GraphicsPath GetOutline(int index)
    {
        CalculateTabs();
        GraphicsPath path = new GraphicsPath();
        path.AddRectangle(RectangleToScreen(((FrameTab)Tabs[index]).Bounds));
        path.AddRectangle(DockPane.RectangleToScreen(DockPane.DisplayingRectangle));
        return path;
    }

    protected override void OnRefreshChanges()
    {
        Invalidate();
    }

    private void CalculateTabs()
    {
        int[] widths = new int[Tabs.Count];
        int total = 0;
        for (int i = 0; i < Tabs.Count; i++)
        {
            widths[i] = TextRenderer.MeasureText(Tabs[i].Content.DockHandler.TabText, TextFont).Width + 2 * TextPadding;
            if (IsDocument)
            {
                widths[i] += Images.TabActive_Close.Width + TextPadding;
            }
            total += widths[i] + TabGap;
        }

        int room = ClientRectangle.Width;
        int x = ClientRectangle.X;
        for (int i = 0; i < Tabs.Count; i++)
        {
            int width = total > room && total > 0 ? widths[i] * room / total : widths[i];
            ((FrameTab)Tabs[i]).Bounds = new Rectangle(x, ClientRectangle.Y, width, ClientRectangle.Height - (IsDocument ? 2 : 1));
            x += width + TabGap;
        }
    }

    private Rectangle GetCloseBounds(Rectangle tabBounds)
    {
        Image image = Images.TabActive_Close;
        return new Rectangle(tabBounds.Right - TextPadding - image.Width, tabBounds.Y + (tabBounds.Height - image.Height) / 2, image.Width, image.Height);
    }

    protected override void OnPaint(PaintEventArgs e)
    {
        base.OnPaint(e);
        Graphics g = e.Graphics;
        g.FillRectangle(DockPane.DockPanel.Theme.PaintingService.GetBrush(Palette.MainWindowActive.Background), ClientRectangle);
        CalculateTabs();
        bool active = IsDocument ? DockPane.IsActiveDocumentPane : DockPane.IsActivated;
        for (int i = 0; i < Tabs.Count; i++)
        {
            FrameTab tab = (FrameTab)Tabs[i];
            bool selected = tab.Content == DockPane.ActiveContent;
            Color back;
            Color text;
            if (IsDocument)
            {
                TabPalette palette = selected ? (active ? Palette.TabSelectedActive : Palette.TabSelectedInactive) : (i == hoverIndex ? Palette.TabUnselectedHovered : null);
                back = palette != null ? palette.Background : Palette.TabUnselected.Background;
                text = palette != null ? palette.Text : Palette.TabUnselected.Text;
            }
            else if (selected)
            {
                ToolWindowTabPalette palette = active ? Palette.ToolWindowTabSelectedActive : Palette.ToolWindowTabSelectedInactive;
                back = palette.Background;
                text = palette.Text;
            }
            else
            {
                back = i == hoverIndex ? Palette.ToolWindowTabUnselectedHovered.Background : Palette.ToolWindowTabUnselected.Background;
                text = i == hoverIndex ? Palette.ToolWindowTabUnselectedHovered.Text : Palette.ToolWindowTabUnselected.Text;
            }

            g.FillRectangle(DockPane.DockPanel.Theme.PaintingService.GetBrush(back), tab.Bounds);
            Rectangle textBounds = tab.Bounds;
            textBounds.X += TextPadding;
            textBounds.Width -= 2 * TextPadding;
            if (IsDocument)
            {
                Rectangle close = GetCloseBounds(tab.Bounds);
                textBounds.Width -= close.Width + TextPadding;
                if ((selected || i == hoverIndex) && tab.Content.DockHandler.CloseButtonVisible)
                {
                    Image glyph = i == hoverIndex && closeHover
                        ? (active ? Images.TabHoverActive_Close : Images.TabHoverInactive_Close)
                        : (active ? Images.TabActive_Close : Images.TabInactive_Close);
                    g.DrawImage(glyph, close);
                }
            }
            TextRenderer.DrawText(g, tab.Content.DockHandler.TabText, TextFont, textBounds, text, textFormat);
        }

        if (IsDocument)
        {
            // The line under the strip takes the colour of the selected tab.
            Color line = active ? Palette.TabSelectedActive.Background : Palette.TabSelectedInactive.Background;
            g.FillRectangle(DockPane.DockPanel.Theme.PaintingService.GetBrush(line), ClientRectangle.X, ClientRectangle.Bottom - 2, ClientRectangle.Width, 2);
        }
    }

    protected override void OnMouseMove(MouseEventArgs e)
    {
        base.OnMouseMove(e);
        int index = HitTest(e.Location);
        bool overClose = index >= 0 && IsDocument && GetCloseBounds(((FrameTab)Tabs[index]).Bounds).Contains(e.Location);
        if (index != hoverIndex || overClose != closeHover)
        {
            hoverIndex = index;
            closeHover = overClose;
            Invalidate();
        }
    }

    protected override void OnMouseLeave(System.EventArgs e)
    {
        base.OnMouseLeave(e);
        hoverIndex = -1;
        closeHover = false;
        Invalidate();
    }

    /// <summary>
    /// A left click on a document tab's close glyph closes that tab's window.
    /// </summary>
    protected override void OnMouseClick(MouseEventArgs e)
    {
        base.OnMouseClick(e);
        int index = HitTest(e.Location);
        if (e.Button == MouseButtons.Left && index >= 0 && IsDocument && Tabs[index].Content.DockHandler.CloseButtonVisible
            && GetCloseBounds(((FrameTab)Tabs[index]).Bounds).Contains(e.Location))
        {
            TryCloseTab(index);
        }
    }
}
