using System;
using System.Collections.Generic;

/// <summary>
/// Holds the text writer, the configuration and the per-writer caches used while writing CSV. It
/// disposes the writer unless it was constructed with leaveOpen set.
/// </summary>
internal sealed class HostProvider : IDisposable
{
    private bool disposed;
    private System.IO.TextWriter writer;
    private CsvConfiguration configuration;
    private bool enabled;
    /// <summary>
    /// Ids start at 1. NextId only reports the value and SetNextId only stores it, so callers must
    /// advance it themselves.
    /// </summary>
    private int nextId = 1;
    private bool buffered, active;
    private readonly Dictionary<int, Delegate> handlers = new Dictionary<int, Delegate>();
    private readonly Dictionary<Type, TypeHandler> converters = new Dictionary<Type, TypeHandler>();
    private MemberMap options = new MemberMap(null);
    private readonly System.Collections.Generic.List<string> fields = new System.Collections.Generic.List<string>();

    public HostProvider(System.IO.TextWriter textWriter, CsvConfiguration configuration, bool leaveOpen)
    {
        if (textWriter == null)
            throw new ArgumentNullException("textWriter is null.");
        if (configuration == null)
            throw new ArgumentNullException("configuration is null.");

        writer = textWriter;
        this.configuration = configuration;
        // Enabled starts out equal to the leaveOpen argument.
        SetEnabled(leaveOpen);
    }

    /// <summary>
    /// Returns the live dictionary, not a copy. ClearCaches empties this same instance.
    /// </summary>
    public Dictionary<int, Delegate> Handlers()
    {
        return handlers;
    }

    public Dictionary<Type, TypeHandler> Converters()
    {
        return converters;
    }

    public MemberMap Options()
    {
        return options;
    }
    public void SetOptions(MemberMap value)
    {
        options = value;
    }

    public ReadableHost GetReadableHost()
    {
        return configuration;
    }

    public HostList GetHostList()
    {
        return configuration;
    }

    public System.IO.TextWriter GetWriter() => writer;

    public bool Enabled() => enabled;
    public void SetEnabled(bool value)
    {
        enabled = value;
    }

    public int NextId()
    {
        return nextId;
    }
    public void SetNextId(int value)
    {
        nextId = value;
    }

    public System.Collections.Generic.List<string> Fields()
    {
        return fields;
    }

    public bool Buffered() => buffered;
    public void SetBuffered(bool value)
    {
        buffered = value;
    }
    public bool Active() => active;
    public void SetActive(bool value)
    {
        active = value;
    }

    /// <summary>
    ///         Clears the specified caches.
    ///         </summary>
    public void ClearCaches(CsvHelper.Caches caches)
    {
        // Caches is a flags value, and each bit clears its own cache. Combining both flags clears
        // both, and other bits do nothing here.
        if ((caches & CsvHelper.Caches.TypeConverterOptions) == CsvHelper.Caches.TypeConverterOptions)
        {
            Converters().Clear();
        }

        if ((caches & CsvHelper.Caches.WriteRecord) == CsvHelper.Caches.WriteRecord)
        {
            Handlers().Clear();
        }
    }

    public void Dispose()
    {
        Dispose(true);

        GC.SuppressFinalize(this);
    }
    /// <summary>
    /// Repeat calls return at once. The writer is disposed only when called with true and Enabled is false, but it is
    /// nulled in every case, so GetWriter returns null after disposal.
    /// </summary>
    protected void Dispose(bool disposing)
    {
        if (disposed)
        {
            return;
        }

        if (disposing && !enabled)
        {
            writer?.Dispose();
        }
        writer = null;

        disposed = true;
    }
}
