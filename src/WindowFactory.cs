/// <summary>
/// Docking pane-strip factory that gives each DockPane its own new WindowFrameImpl.
/// </summary>
internal sealed class WindowFactory : WeifenLuo.WinFormsUI.Docking.DockPanelExtender.IDockPaneStripFactory
{
  public DockPaneStripBase CreateDockPaneStrip(DockPane panel)
  {
    return new WindowFrameImpl(panel);
  }
}
