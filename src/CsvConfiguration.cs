using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

/// <summary>
/// The settings of the CSV copy's parser, reader and writer. The defaults read a comma-delimited
/// text with a header row in the current culture.
/// </summary>
internal sealed class CsvConfiguration : IReaderConfiguration, IWriterConfiguration, ReadableHost, HostList
{
    private readonly HandlerRegistry converterCache = new HandlerRegistry();

    private readonly TypeRegistry typeConverterOptionsCache = new TypeRegistry();

    private readonly ComponentRegistry maps;

    private bool hasHeaderRecord = true;

    private CultureInfo culture = CultureInfo.CurrentCulture;

    private readonly Func<string, int, string> propertyNameFormatter = (header, index) => header;

    private Func<LookupException, bool> errorHandler;

    private readonly Func<Type, string, string> referenceHeaderPrefix = null;

    private readonly IComparer<string> keyComparer = null;

    public CsvConfiguration()
    {
        maps = new ComponentRegistry(this);
    }

    public int BufferSize { get; set; } = 2048;

    public string Delimiter { get; set; } = ",";

    public char Quote { get; set; } = '"';

    public bool CountBytes { get; set; }

    public Encoding Encoding { get; set; } = Encoding.UTF8;

    public Action<CsvReader> FieldProcessed { get; set; }

    public IComparer<string> KeyComparer()
    {
        return keyComparer;
    }

    public bool HasHeaderRecord()
    {
        return hasHeaderRecord;
    }

    public void SetHasHeaderRecord(bool value)
    {
        hasHeaderRecord = value;
    }

    public CultureInfo GetCulture()
    {
        return culture;
    }

    public void SetCulture(CultureInfo value)
    {
        culture = value;
    }

    public HandlerRegistry ConverterCache()
    {
        return converterCache;
    }

    public TypeRegistry GetTypeConverterOptionsCache()
    {
        return typeConverterOptionsCache;
    }

    public ComponentRegistry GetMaps()
    {
        return maps;
    }

    /// <summary>
    /// A class map of every public settable member of type; the caller registers it.
    /// </summary>
    public ClassMapBase CreateMap(Type type)
    {
        ClassMapBase map = (ClassMapBase)ArrayFactory.CreateInstance(typeof(Accessor<>).MakeGenericType(type));
        map.AutoMap(type);
        return map;
    }

    /// <summary>
    /// Turns a header name into the name that members are matched against (unchanged by default).
    /// </summary>
    public Func<string, int, string> GetPropertyNameFormatter()
    {
        return propertyNameFormatter;
    }

    /// <summary>
    /// Called with an error raised while a record is created: true throws it, false skips the
    /// record. With none set, every error is thrown.
    /// </summary>
    public Func<LookupException, bool> GetErrorHandler()
    {
        return errorHandler;
    }

    public void SetErrorHandler(Func<LookupException, bool> value)
    {
        errorHandler = value;
    }

    /// <summary>
    /// Makes the prefix of a referenced map's header names from the member's type and name; with
    /// none set, referenced members keep their own names.
    /// </summary>
    public Func<Type, string, string> GetReferenceHeaderPrefix()
    {
        return referenceHeaderPrefix;
    }
}
