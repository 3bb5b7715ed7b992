/// <summary>
/// Supplies the dock panel with splitter controls by wrapping each given pane in a new ViewAdapter.
/// </summary>
internal sealed class ViewFactory : WeifenLuo.WinFormsUI.Docking.DockPanelExtender.IDockPaneSplitterControlFactory
{
    public DockPane.SplitterControlBase CreateSplitterControl(DockPane panel) => new ViewAdapter(panel);
}
