/// <summary>
/// Wraps a dock area into a hit result
/// </summary>
internal sealed class WrapperFactory : WeifenLuo.WinFormsUI.Docking.DockPanelExtender.IAutoHideWindowFactory
{
    public DockPanel.AutoHideWindowControl CreateAutoHideWindow(DockPanel area)
    {
        // Each hit test returns a new wrapper around the given area.
        return new SourceWrapper2(area);
    }
}
