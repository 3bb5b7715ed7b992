using System.IO;

/// <summary>
/// The program's docking theme: ToolbarHost's captions, tabs, splitters and auto-hide strip in the
/// colours of the scheme shipped with the program (DockTheme.xml, embedded).
/// </summary>
internal sealed class DockTheme : ToolbarHost
{
    public DockTheme() : base(ReadScheme())
    {
    }

    private static byte[] ReadScheme()
    {
        using (Stream stream = typeof(DockTheme).Assembly.GetManifestResourceStream("DockTheme.xml"))
        using (MemoryStream copy = new MemoryStream())
        {
            stream.CopyTo(copy);
            return copy.ToArray();
        }
    }
}
