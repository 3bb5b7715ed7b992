using System.Reflection;

/// <summary>
/// The DockPanel members that the theme copy (ThemedToolStripComponent) calls and that DockPanelSuite
/// keeps internal: each calls the package's own member.
/// </summary>
internal static class DockPanelInternals
{
    public static void ResetDummy(this DockPanel area)
    {
        Call(area, nameof(ResetDummy));
    }

    public static void SetDummy(this DockPanel area)
    {
        Call(area, nameof(SetDummy));
    }

    public static void ResetAutoHideStripControl(this DockPanel area)
    {
        Call(area, nameof(ResetAutoHideStripControl));
    }

    public static void ResetDockWindows(this DockPanel area)
    {
        Call(area, nameof(ResetDockWindows));
    }

    private static void Call(DockPanel area, string name)
    {
        typeof(DockPanel).GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(area, null);
    }
}
