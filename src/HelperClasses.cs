/*
 * Provides a dock-panel theming component, a gzip decompressor and a CSV reader state holder.
 * ThemedToolStripComponent snapshots each tool strip's render mode and renderer before giving it
 * the custom renderer. SaveManagerRenderer snapshots the global ToolStripManager settings.
 * BeginLayout checks the panel and stores its back color and hover flag. Restore later writes back
 * whatever those steps saved, so snapshots must come first. CsvReader owns a TextReader and
 * configuration, clears selected caches by flag, and releases the reader once on dispose.
 */
using CsvHelper;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Windows.Forms;

/// <summary>
/// Derived classes fill in the palette, theme, services and custom renderer through the protected
/// setters; the public getters expose them.
/// </summary>
public abstract class ThemedToolStripComponent : Component
{
    /// <summary>
    /// Written by BeginLayout and read back by Restore; the back color is saved only when a theme
    /// is set.
    /// </summary>
    private Color savedBackColor;
    private bool savedLayoutFlag;

    private DockPanelSkin palette;
    private DockPanelColorPalette theme;
    private IImageService metrics;
    private IPaintingService strategy;
    private ToolStripRenderer customRenderer;

    /// <summary>
    /// If SaveManagerRenderer was never called, this stays default: Custom mode (enum value 0) with
    /// a null renderer, so Restore leaves ToolStripManager untouched.
    /// </summary>
    private KeyValuePair<ToolStripManagerRenderMode, ToolStripRenderer> renderBackup;
    private DockingComponents host;

    /// <summary>
    /// One snapshot per strip; applying the same strip again replaces its entry with the values
    /// current at that moment.
    /// </summary>
    private Dictionary<ToolStrip, KeyValuePair<ToolStripRenderMode, ToolStripRenderer>> toolStrips = new Dictionary<ToolStrip, KeyValuePair<ToolStripRenderMode, ToolStripRenderer>>();
    private readonly Registry defaults = new Registry();

    private bool isEnabled = true;

    protected ThemedToolStripComponent()
    {
        // SetHost is private, so every instance keeps this one host for its lifetime.
        this.SetHost(new DockingComponents());
    }

    public DockPanelSkin GetPalette()
    {
        return this.palette;
    }

    protected void SetPalette(DockPanelSkin value)
    {
        this.palette = value;
    }

    public DockPanelColorPalette GetTheme()
    {
        return this.theme;
    }

    protected void SetTheme(DockPanelColorPalette value)
    {
        this.theme = value;
    }

    public IImageService GetMetrics()
    {
        return this.metrics;
    }

    protected void SetMetrics(IImageService value)
    {
        this.metrics = value;
    }

    public IPaintingService GetStrategy()
    {
        return this.strategy;
    }

    protected void SetStrategy(IPaintingService value)
    {
        this.strategy = value;
    }

    protected ToolStripRenderer GetCustomRenderer()
    {
        return this.customRenderer;
    }

    protected void SetCustomRenderer(ToolStripRenderer value)
    {
        this.customRenderer = value;
    }

    /// <summary>
    /// A null strip is ignored. The snapshot is taken before the renderer is replaced, so Restore
    /// can put back the strip's original look. Without a custom renderer the strip is still
    /// recorded.
    /// </summary>
    public void ApplyRenderer(ToolStrip item)
    {
        if (item == null) return;

        this.toolStrips[item] = new KeyValuePair<ToolStripRenderMode, ToolStripRenderer>(item.RenderMode, item.Renderer);
        if (this.GetCustomRenderer() != null)
        {
            item.Renderer = this.GetCustomRenderer();
        }

        // Nested drop-down items are visited only when this check passes.
        if (NativeHelper.IsAvailable())
        {
            var items = item.Items.OfType<ToolStripDropDownItem>();
            foreach (var toolStripDropDownItem in items)
            {
                this.ApplyRecursive(toolStripDropDownItem);
            }
        }
    }

    private void ApplyRecursive(ToolStripDropDownItem item)
    {
        // Assigning null and then the same owner makes the drop-down go through an owner change
        // while ending with its owner unchanged.
        var ownerItem = item.DropDown.OwnerItem;
        item.DropDown.OwnerItem = null;
        item.DropDown.OwnerItem = ownerItem;

        // Recursion depth equals how deeply the menus nest.
        var items = item.DropDownItems.OfType<ToolStripDropDownItem>();
        foreach (var toolStripDropDownItem in items)
        {
            this.ApplyRecursive(toolStripDropDownItem);
        }
    }

    /// <summary>
    /// Call before changing ToolStripManager, because Restore reapplies exactly this pair.
    /// </summary>
    public void SaveManagerRenderer()
    {
        this.renderBackup = new KeyValuePair<ToolStripManagerRenderMode, ToolStripRenderer>(ToolStripManager.RenderMode, ToolStripManager.Renderer);
    }

    public Registry GetDefaults()
    {
        return this.defaults;
    }

    public bool IsEnabled()
    {
        return this.isEnabled;
    }

    protected void SetEnabled(bool value)
    {
        this.isEnabled = value;
    }

    /// <summary>
    /// Each of the thirteen host factories must be present, and the panel must have no panes,
    /// floating windows or contents. Any failure throws InvalidOperationException before the panel
    /// is changed.
    /// </summary>
    public void BeginLayout(DockPanel area)
    {
        DockingComponents components = this.GetHost();
        if (components.GetTabFactory() == null
            || components.GetHitTester() == null
            || components.GetNodeResolver() == null
            || components.GetThemeProvider() == null
            || components.GetShapeFactory() == null
            || components.GetPaneFactory() == null
            || components.GetRegionFactory() == null
            || components.GetWindowFactory() == null
            || components.GetFloatingFactory() == null
            || components.GetLayoutFactory() == null
            || components.GetDockPlacer() == null
            || components.GetDropTargetFactory() == null
            || components.GetCaptionFactory() == null)
        {
            throw new InvalidOperationException(LocalizedStrings.LocalizedText078());
        }

        if (area.Panes.Count > 0)
        {
            throw new InvalidOperationException(LocalizedStrings.LocalizedText080());
        }

        if (area.FloatWindows.Count > 0)
        {
            throw new InvalidOperationException(LocalizedStrings.LocalizedText077());
        }

        if (area.Contents.Count > 0)
        {
            throw new InvalidOperationException(LocalizedStrings.LocalizedText076());
        }

        // Without a theme the back color is not saved, and Restore also skips it as long as the
        // theme is still null then.
        if (this.GetTheme() == null)
        {
            area.ResetDummy();
        }
        else
        {
            this.savedBackColor = area.DockBackColor;
            area.DockBackColor = this.GetTheme().MainWindowActive.Background;
            area.SetDummy();
        }

        // The enabled flag, true by default, decides whether auto-hide content shows on hover; the
        // previous value is kept for Restore.
        this.savedLayoutFlag = area.ShowAutoHideContentOnHover;
        area.ShowAutoHideContentOnHover = this.IsEnabled();
    }

    internal void PrepareLayout(DockPanel area)
    {
        area.ResetAutoHideStripControl();
        area.ResetAutoHideStripWindow();
        area.ResetDockWindows();
    }

    /// <summary>
    /// A null panel skips the panel settings, but strips and the manager are still restored.
    /// </summary>
    public virtual void Restore(DockPanel area)
    {
        if (area != null)
        {
            if (this.GetTheme() != null)
            {
                area.DockBackColor = this.savedBackColor;
            }

            area.ShowAutoHideContentOnHover = this.savedLayoutFlag;
        }

        foreach (var pair in this.toolStrips)
        {
            ToolStrip toolStrip = pair.Key;
            KeyValuePair<ToolStripRenderMode, ToolStripRenderer> backup = pair.Value;
            // RenderMode cannot be set to Custom, so a custom original is restored by assigning
            // its saved renderer object instead. Any other mode is set directly.
            if (backup.Key != ToolStripRenderMode.Custom)
            {
                toolStrip.RenderMode = backup.Key;
            }
            else if (backup.Value != null)
            {
                toolStrip.Renderer = backup.Value;
            }
        }

        // Emptied so a later Restore does not touch these strips again.
        this.toolStrips.Clear();

        // Same rule as for strips: a custom mode comes back through the renderer object, and other
        // modes through RenderMode.
        if (this.renderBackup.Key == ToolStripManagerRenderMode.Custom)
        {
            if (this.renderBackup.Value != null)
            {
                ToolStripManager.Renderer = this.renderBackup.Value;
            }
        }
        else
        {
            ToolStripManager.RenderMode = this.renderBackup.Key;
        }
    }

    public DockingComponents GetHost()
    {
        return this.host;
    }

    private void SetHost(DockingComponents value)
    {
        this.host = value;
    }

    /// <summary>
    /// Reads the gzip stream in 4096-byte chunks until Read returns 0. For example, 10000 output
    /// bytes might arrive as reads of 4096, 4096 and 1808. Data that is not gzip makes the stream
    /// throw InvalidDataException.
    /// </summary>
    public static byte[] Decompress(byte[] data)
    {
        using (var input = new MemoryStream(data))
        using (var output = new MemoryStream())
        using (var gzip = new GZipStream(input, CompressionMode.Decompress))
        {
            var chunk = new byte[4096];
            int read;
            while ((read = gzip.Read(chunk, 0, chunk.Length)) != 0)
            {
                output.Write(chunk, 0, read);
            }

            return output.ToArray();
        }
    }
}

/// <summary>
/// Parser state is kept in public fields. The constructor rejects a null reader or configuration
/// and starts with an empty buffer.
/// </summary>
internal sealed class CsvReader : IDisposable
{
    private bool disposed;

    private readonly CsvConfiguration configuration;

    public TextReader reader;

    public bool hasHeaderRecord;

    public char[] buffer;

    public int bufferPosition;

    public int bufferLength;

    public int lineNumber;

    public int columnIndex;

    public int fieldStart;

    public int fieldLength;

    public long charsRead;

    public long bytesRead;

    public bool isQuoted;

    public string[] headerRecord;

    public int headerCount;

    public int recordFieldCount;

    public bool hasPendingRecord;

    public string[] currentRecord;

    public int recordIndex;

    public StringBuilder rawRecordBuilder = new StringBuilder();

    public StringBuilder fieldBuilder = new StringBuilder();

    public StringArrayBuilder state = new StringArrayBuilder(16);

    public Dictionary<string, List<int>> headerIndexes = new Dictionary<string, List<int>>();

    public Dictionary<string, ValueTuple<string, int>> namedIndexCache = new Dictionary<string, ValueTuple<string, int>>();

    public Dictionary<Type, TypeHandler> typeMaps = new Dictionary<Type, TypeHandler>();

    public Dictionary<Type, Delegate> readerCache = new Dictionary<Type, Delegate>();

    public Dictionary<Type, Delegate> writerCache = new Dictionary<Type, Delegate>();

    public MemberMap defaultSettings = new MemberMap(null);

    /// <summary>
    /// Starts at -1, below any zero-based index.
    /// </summary>
    public int currentIndex = -1;

    public CsvReader(TextReader reader, CsvConfiguration configuration, bool hasHeaderRecord)
    {
        this.reader = reader ?? throw new ArgumentNullException(StringTable.Lookup(1354041998));
        this.configuration = configuration ?? throw new ArgumentNullException(StringTable.Lookup(1354041985));
        this.hasHeaderRecord = hasHeaderRecord;

        this.buffer = new char[0];
    }

    /// <summary>
    /// This method and GetConfiguration return the same configuration object under its reader and
    /// writer interfaces.
    /// </summary>
    public IReaderConfiguration GetOptions()
    {
        return this.configuration;
    }

    public IWriterConfiguration GetConfiguration()
    {
        return this.configuration;
    }

    public string GetRawRecord()
    {
        return this.rawRecordBuilder.ToString();
    }

    public string GetField()
    {
        return this.fieldBuilder.ToString();
    }

    /// <summary>
    /// Each set flag clears one cache, and flags can be combined. For example, NamedIndex |
    /// RawRecord clears only the named-index cache and the raw record text.
    /// </summary>
    public void ClearCaches(Caches caches)
    {
        if ((caches & Caches.NamedIndex) == Caches.NamedIndex)
        {
            this.namedIndexCache.Clear();
        }

        if ((caches & Caches.ReadRecord) == Caches.ReadRecord)
        {
            this.readerCache.Clear();
        }

        if ((caches & Caches.TypeConverterOptions) == Caches.TypeConverterOptions)
        {
            this.typeMaps.Clear();
        }

        if ((caches & Caches.RawRecord) == Caches.RawRecord)
        {
            this.rawRecordBuilder.Clear();
        }
    }

    #region IDisposable Support
    /// <summary>
    /// Releases the reader and suppresses finalization.
    /// </summary>
    public void Dispose()
    {
        Dispose6(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// A second call returns at once. When disposing is false, the reader is dropped without being
    /// disposed.
    /// </summary>
    protected void Dispose6(bool disposing)
    {
        if (disposed)
        {
            return;
        }

        if (disposing)
        {
            reader?.Dispose();
        }

        reader = null;

        disposed = true;
    }
    #endregion
}
