/*
 * A dock window whose usable area is its client rectangle minus one splitter-width strip on a
 * single edge. The theme's measures set the width of that strip.
 */
using System.ComponentModel;
using System.Drawing;
using WeifenLuo.WinFormsUI.Docking;

[ToolboxItem(false)]
internal sealed class DockContentPanel : DockWindow
{
    public DockContentPanel(DockPanel dockPanel, DockState dockState) : base(dockPanel, dockState)
    {
    }

    public override Rectangle DisplayingRectangle
    {
        get
        {
            var r = ClientRectangle;
            // Left and top docks lose the strip at their far edge, so only the size shrinks. Right
            // and bottom docks lose it at their near edge, so the origin moves as well. For
            // example, a right dock with client area X 0, width 200 and a 4-pixel splitter gives X
            // 4, width 196. Every other dock state returns the client rectangle unchanged.
            if (this.DockState == WeifenLuo.WinFormsUI.Docking.DockState.DockLeft)
            {
                r.Width -= DockPanel.Theme.Measures.SplitterSize;
            }
            else if (this.DockState == WeifenLuo.WinFormsUI.Docking.DockState.DockRight)
            {
                r.X += DockPanel.Theme.Measures.SplitterSize;
                r.Width -= DockPanel.Theme.Measures.SplitterSize;
            }
            else if (this.DockState == WeifenLuo.WinFormsUI.Docking.DockState.DockTop)
            {
                r.Height -= DockPanel.Theme.Measures.SplitterSize;
            }
            else if (this.DockState == WeifenLuo.WinFormsUI.Docking.DockState.DockBottom)
            {
                r.Y += DockPanel.Theme.Measures.SplitterSize;
                r.Height -= DockPanel.Theme.Measures.SplitterSize;
            }

            return r;
        }
    }
}
