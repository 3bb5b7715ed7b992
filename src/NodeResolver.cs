using WeifenLuo.WinFormsUI.Docking;

/// <summary>
/// Gives a drag the package's dock indicator, which shows the theme's pane and panel indicators.
/// </summary>
internal sealed class NodeResolver : DockPanelExtender.IDockIndicatorFactory
{
    public DockArea.DockDragHandler.DockIndicator CreateDockIndicator(DockArea.DockDragHandler dockDragHandler)
    {
        return new DockArea.DockDragHandler.DockIndicator(dockDragHandler);
    }
}
