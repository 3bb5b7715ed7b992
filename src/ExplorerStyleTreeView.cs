/*
 * A TreeView that applies a window theme, named by a looked-up string, on Windows NT 6 and later.
 */
using System;
using System.Windows.Forms;

internal sealed class ExplorerStyleTreeView : TreeView
{
    protected override void OnHandleCreated(EventArgs e)
    {
        // The base call runs first so Handle exists before the theme is set, and the designer is
        // left untouched.
        base.OnHandleCreated(e);
        if (!DesignMode)
        {
            if (Environment.OSVersion.Platform == PlatformID.Win32NT && Environment.OSVersion.Version.Major >= 6)
            {
                NativeMethods.SetWindowTheme(Handle, StringTable.Lookup(1354050280), null);
            }
        }
    }
}
