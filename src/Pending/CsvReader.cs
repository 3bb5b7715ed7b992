// The CsvReader class of src/HelperClasses.cs (the CSV copy's reading state), standing in while that file is
// left out of the build for its docking half, so that the CSV copy compiles. It goes when that file comes in.
using CsvHelper;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

/// <summary>
/// Holds the parser state, buffers and caches for one CSV input, and owns the reader it is given.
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
    /// -1 means no field has been selected yet.
    /// </summary>
    public int currentIndex = -1;

    public CsvReader(TextReader reader, CsvConfiguration configuration, bool hasHeaderRecord)
    {
        this.reader = reader ?? throw new ArgumentNullException(StringTable.Lookup(1354041998));
        this.configuration = configuration ?? throw new ArgumentNullException(StringTable.Lookup(1354041985));
        this.hasHeaderRecord = hasHeaderRecord;

        // The buffer starts empty rather than null, so reading its length works before the first
        // fill.
        this.buffer = new char[0];
    }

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
    /// Clears only the caches whose flags are set. Flags can be combined, so ReadRecord together
    /// with RawRecord clears both.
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
    public void Dispose()
    {
        Dispose6(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Calling this a second time does nothing. The reader is disposed only on the disposing path,
    /// but the reference is dropped on both paths.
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
