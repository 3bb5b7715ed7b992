/// <summary>
/// Creates a fresh view adapter for each panel that asks for one.
/// </summary>
internal sealed class ViewFactory : WeifenLuo.WinFormsUI.Docking.DockPanelExtender.IDockPaneSplitterControlFactory
{
    public ChartPanel.SplitterControlBase CreateSplitterControl(ChartPanel panel) => new ViewAdapter(panel);
}
