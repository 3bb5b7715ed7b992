using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;

[ToolboxItem(false)]
internal sealed class TabStripPainter : ChartPanel
{
    protected override void OnPaint(PaintEventArgs e)
    {
        base.OnPaint(e);

        var color = riq().pqg().gwz().rwa();
        // The fill is painted after the base paint, so it covers whatever the base drew within the
        // clip area.
        e.Graphics.FillRectangle(riq().pqg().gxb().__n49aa915b29778ea0fc772859(color), e.ClipRectangle);
    }

    protected internal override Rectangle __nb33a8216856ecadd51bcdddb()
    {
        var rectangle = base.__nb33a8216856ecadd51bcdddb();
        // Document panes and the state where rgk returns 1 give up one pixel of height.
        if (riw() == DockState.Document || rip().rgk() == 1)
        {
            var height = rectangle.Height;
            rectangle.Height = height - 1;
        }

        // Removing two pixels of width and shifting right by one leaves a one-pixel margin on each
        // side.
        rectangle.Width -= 2;

        var x = rectangle.X;
        rectangle.X = x + 1;

        return rectangle;
    }
}
