using System;
using System.Runtime.InteropServices;

/// <summary>
/// Windows calls the controls make; they are only called on Windows.
/// </summary>
internal static class NativeMethods
{
    [DllImport("uxtheme.dll", CharSet = CharSet.Unicode)]
    public static extern int SetWindowTheme(IntPtr hWnd, string appName, string idList);
}
