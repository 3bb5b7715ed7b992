/*
 * Customises a docking pane from the DockPanel Suite library; its four constructors only forward
 * to the matching DockPane constructors. After the base pane paints, OnPaint fills the invalidated
 * clip area with the theme's tool-window border colour. ContentRectangle narrows the base content
 * area by one pixel on the left and on the right, and takes one pixel of height from document
 * panes and from panes that hold exactly one content.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;

[ToolboxItem(false)]
internal sealed class TabStripPainter : DockPane
{
    public TabStripPainter(IDockContent content, DockState visibleState, bool show)
        : base(content, visibleState, show)
    {
    }

    public TabStripPainter(IDockContent content, ContentPane floatWindow, bool show)
        : base(content, floatWindow, show)
    {
    }

    public TabStripPainter(IDockContent content, DockPane previousPane, DockAlignment alignment, double proportion, bool show)
        : base(content, previousPane, alignment, proportion, show)
    {
    }

    public TabStripPainter(IDockContent content, Rectangle floatWindowBounds, bool show)
        : base(content, floatWindowBounds, show)
    {
    }

    protected override void OnPaint(PaintEventArgs e)
    {
        base.OnPaint(e);

        var color = DockPanel.Theme.ColorPalette.ToolWindowBorder;
        e.Graphics.FillRectangle(DockPanel.Theme.PaintingService.GetBrush(color), e.ClipRectangle);
    }

    protected override Rectangle ContentRectangle
    {
        get
        {
            var rectangle = base.ContentRectangle;
            // Document panes and panes that hold a single content give up one pixel of height.
            if (DockState == DockState.Document || Contents.Count == 1)
            {
                var height = rectangle.Height;
                rectangle.Height = height - 1;
            }

            // Width loses 2 and X gains 1, which insets the area by one pixel on each side: X 0
            // with width 200 becomes X 1 with width 198.
            rectangle.Width -= 2;

            var x = rectangle.X;
            rectangle.X = x + 1;

            return rectangle;
        }
    }
}
