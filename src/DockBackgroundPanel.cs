/*
 * A splitter bar owned by an ISplitterHost that takes its size, drag handling and colors from the
 * host's DockPanel theme. Its thickness is the theme's SplitterSize for dock windows and
 * AutoHideSplitterSize otherwise. A drag hands the host and the bar's screen rectangle to
 * DockPanel.BeginDrag, and painting fills the client area with the active main window background.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using WeifenLuo.WinFormsUI.Docking;

/// <summary>
/// Keeps the bar out of the designer toolbox.
/// </summary>
[ToolboxItem(false)]
internal sealed class DockBackgroundPanel : SplitterBase
{
  private SolidBrush m_brushBack;
  private readonly ISplitterHost m_host;

  public DockBackgroundPanel(ISplitterHost host) => this.m_host = host;

  protected override int SplitterSize
  {
    get
    {
      if (this.m_host.IsDockWindow)
        return this.m_host.DockPanel.Theme.Measures.SplitterSize;
      return this.m_host.DockPanel.Theme.Measures.AutoHideSplitterSize;
    }
  }

  protected override void StartDrag()
  {
    // Bounds is converted to screen coordinates through the host's DragControl before it is handed
    // to BeginDrag.
    this.m_host.DockPanel.BeginDrag(this.m_host, this.m_host.DragControl.RectangleToScreen(this.Bounds));
  }

  protected override void OnPaint(PaintEventArgs e)
  {
    base.OnPaint(e);
    Rectangle clientRectangle = this.ClientRectangle;
    // A collapsed bar has nothing to fill.
    if (clientRectangle.Width <= 0 || clientRectangle.Height <= 0)
      return;
    // The brush is fetched from the current theme on every paint rather than cached.
    this.m_brushBack = this.m_host.DockPanel.Theme.PaintingService.GetBrush(this.m_host.DockPanel.Theme.ColorPalette.MainWindowActive.Background);
    if (this.m_host.IsDockWindow)
    {
      // Every listed case fills the same way; Dock values that are not listed, such as Fill or
      // None, get only the base painting.
      switch (this.Dock)
      {
        case DockStyle.Top:
        case DockStyle.Bottom:
          e.Graphics.FillRectangle(this.m_brushBack, clientRectangle);
          break;
        case DockStyle.Left:
        case DockStyle.Right:
          e.Graphics.FillRectangle(this.m_brushBack, clientRectangle);
          break;
      }
      return;
    }
    // Only the four auto-hide states fill; any other DockState gets only the base painting.
    switch (this.m_host.DockState)
    {
      case DockState.DockLeftAutoHide:
      case DockState.DockRightAutoHide:
        e.Graphics.FillRectangle(this.m_brushBack, clientRectangle);
        break;
      case DockState.DockTopAutoHide:
      case DockState.DockBottomAutoHide:
        e.Graphics.FillRectangle(this.m_brushBack, clientRectangle);
        break;
    }
  }
}
