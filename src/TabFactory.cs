using WeifenLuo.WinFormsUI.Docking;

/// <summary>
/// Gives the dock area the theme's auto-hide strip.
/// </summary>
internal sealed class TabFactory : DockPanelExtender.IAutoHideStripFactory
{
    public AutoHideStripBase CreateAutoHideStrip(DockPanel panel)
    {
        return new AutoHideStrip(panel);
    }
}
