/*
 * Dock window factory that builds a DockContentPanel for the given panel and state.
 */
using WeifenLuo.WinFormsUI.Docking;

internal sealed class PaneFactory : DockPanelExtender.IDockWindowFactory
{
    public DockWindow CreateDockWindow(DockPanel area, DockState dockState)
    {
        return new DockContentPanel(area, dockState);
    }
}
