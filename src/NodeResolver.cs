using WeifenLuo.WinFormsUI.Docking;

/// <summary>
/// Gives a drag the package's dock indicator, which shows the theme's pane and panel indicators.
/// </summary>
internal sealed class NodeResolver : DockPanelExtender.IDockIndicatorFactory
{
    public DockPanel.DockDragHandler.DockIndicator CreateDockIndicator(DockPanel.DockDragHandler dockDragHandler)
    {
        return new DockPanel.DockDragHandler.DockIndicator(dockDragHandler);
    }
}
