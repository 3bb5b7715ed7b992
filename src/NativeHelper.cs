using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

/// <summary>
/// What the docking code asks of the platform: whether it runs on Mono, where the Win32 window
/// calls below are not to be made, and the control under a screen point.
/// </summary>
internal static class NativeHelper
{
    private static readonly bool isMono = Type.GetType("Mono.Runtime") != null;

    public static bool IsAvailable()
    {
        return isMono;
    }

    public static Control ControlFromPoint(Point point)
    {
        return Control.FromChildHandle(WindowFromPoint(point));
    }

    [DllImport("user32.dll")]
    private static extern IntPtr WindowFromPoint(Point point);
}
