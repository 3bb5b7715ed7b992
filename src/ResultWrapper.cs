using WeifenLuo.WinFormsUI.Docking;

/// <summary>
/// Gives every dock window and auto-hide window the theme's splitter.
/// </summary>
internal sealed class ResultWrapper : DockPanelExtender.IWindowSplitterControlFactory
{
    public SplitterBase CreateSplitterControl(ISplitterHost host)
    {
        return new DockBackgroundPanel(host);
    }
}
