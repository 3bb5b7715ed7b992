/// <summary>
/// Supplies the docking library with a CaptionBar for each DockPane that needs a caption.
/// </summary>
internal sealed class WrapperFactory2 : WeifenLuo.WinFormsUI.Docking.DockPanelExtender.IDockPaneCaptionFactory
{
    public DockPaneCaptionBase CreateDockPaneCaption(DockPane settings)
    {
        return new CaptionBar(settings);
    }
}
