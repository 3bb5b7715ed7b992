using System.Reflection;

/// <summary>
/// The DockPanel members that the theme copy (ThemedToolStripComponent) calls and that DockPanelSuite
/// keeps internal: each calls the package's own member.
/// </summary>
internal static class DockPanelInternals
{
    public static void ResetDummy(this DockArea area)
    {
        Call(area, nameof(ResetDummy));
    }

    public static void SetDummy(this DockArea area)
    {
        Call(area, nameof(SetDummy));
    }

    public static void ResetAutoHideStripControl(this DockArea area)
    {
        Call(area, nameof(ResetAutoHideStripControl));
    }

    public static void ResetDockWindows(this DockArea area)
    {
        Call(area, nameof(ResetDockWindows));
    }

    private static void Call(DockArea area, string name)
    {
        typeof(DockArea).GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(area, null);
    }
}
