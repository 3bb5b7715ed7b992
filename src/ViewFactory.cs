/// <summary>
/// Creates a fresh view adapter for each panel that asks for one.
/// </summary>
internal sealed class ViewFactory : DockingComponents.IRegionFactory
{
    public ChartPanel.IViewHandle GetRegion(ChartPanel panel) => new ViewAdapter(panel);
}
