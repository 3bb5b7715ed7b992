using WeifenLuo.WinFormsUI.Docking;

/// <summary>
/// Gives the docking layer a DockContentPanel whenever it asks for a floating window.
/// </summary>
internal sealed class PaneFactory : DockingComponents.IFloatingFactory
{
    public FloatWindow __n1b08d302d460fcea6c26c226(DockArea area, DockState dockState)
    {
        return new DockContentPanel(area, dockState);
    }
}
