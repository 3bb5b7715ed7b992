using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;

/// <summary>
/// The window an auto-hidden content slides out in. Its splitter, made by the theme, sits on the
/// edge that faces the rest of the dock area; the active pane fills the rest and the others wait
/// out of sight beside it.
/// </summary>
[ToolboxItem(false)]
internal sealed class SourceWrapper2 : DockPanel.AutoHideWindowControl
{
    public SourceWrapper2(DockPanel dockPanel) : base(dockPanel)
    {
    }

    protected override void OnLayout(LayoutEventArgs levent)
    {
        DockPadding.All = 0;
        if (DockState == DockState.DockLeftAutoHide)
        {
            m_splitter.Dock = DockStyle.Right;
        }
        else if (DockState == DockState.DockRightAutoHide)
        {
            m_splitter.Dock = DockStyle.Left;
        }
        else if (DockState == DockState.DockTopAutoHide)
        {
            m_splitter.Dock = DockStyle.Bottom;
        }
        else if (DockState == DockState.DockBottomAutoHide)
        {
            m_splitter.Dock = DockStyle.Top;
        }

        Rectangle shown = DisplayingRectangle;
        Rectangle hidden = new Rectangle(-shown.Width, shown.Y, shown.Width, shown.Height);
        foreach (Control control in Controls)
        {
            if (control is DockPane pane)
            {
                pane.Bounds = pane == ActivePane ? shown : hidden;
            }
        }

        base.OnLayout(levent);
    }
}
