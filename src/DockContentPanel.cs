using System.ComponentModel;
using System.Drawing;

[ToolboxItem(false)]
internal sealed class DockContentPanel : FloatWindow
{
    /// <summary>
    /// Trims the splitter width from the edge that faces away from the docked side. For example,
    /// DockRight with width 200 and splitter 4 gives X 4 and width 196. Other dock states return
    /// the full rectangle.
    /// </summary>
    public override Rectangle GetClientArea()
    {
        var r = ClientRectangle;
        if (this.DockState == WeifenLuo.WinFormsUI.Docking.DockState.DockLeft)
        {
            r.Width -= GetPane().GetDockPanel().GetMeasures().SplitterSize;
        }
        else if (this.DockState == WeifenLuo.WinFormsUI.Docking.DockState.DockRight)
        {
            r.X += GetPane().GetDockPanel().GetMeasures().SplitterSize;
            r.Width -= GetPane().GetDockPanel().GetMeasures().SplitterSize;
        }
        else if (this.DockState == WeifenLuo.WinFormsUI.Docking.DockState.DockTop)
        {
            r.Height -= GetPane().GetDockPanel().GetMeasures().SplitterSize;
        }
        else if (this.DockState == WeifenLuo.WinFormsUI.Docking.DockState.DockBottom)
        {
            r.Y += GetPane().GetDockPanel().GetMeasures().SplitterSize;
            r.Height -= GetPane().GetDockPanel().GetMeasures().SplitterSize;
        }

        return r;
    }
}
