using System;
using System.IO;
using System.Reflection;

/// <summary>
/// The CSV writer: collects the fields of a record, as text or converted by the configuration's
/// converters, and writes them with NextRecord, delimited and quoted as the parser reads them. A
/// record of any kind is written through the record writer ValueWrapperFactory picks for it.
/// </summary>
internal sealed class TableTextWriter : IRecordWriter
{
    private readonly HostProvider context;

    private readonly CsvConfiguration configuration;

    private readonly ValueWrapperFactory recordWriters;

    public TableTextWriter(TextWriter writer) : this(writer, new CsvConfiguration())
    {
    }

    public TableTextWriter(TextWriter writer, CsvConfiguration configuration)
    {
        context = new HostProvider(writer, configuration, false);
        this.configuration = configuration;
        recordWriters = new ValueWrapperFactory(this);
    }

    public HostProvider GetContext()
    {
        return context;
    }

    public IWriterConfiguration Options()
    {
        return configuration;
    }

    /// <summary>
    /// Adds a field to the record. A field holding the delimiter, the quote or a line end is put in
    /// quotes, with its quotes doubled; null writes an empty field.
    /// </summary>
    public void WriteField(string field)
    {
        field = field ?? string.Empty;
        string quote = configuration.Quote.ToString();
        if (field.Contains(configuration.Delimiter) || field.Contains(quote) || field.IndexOfAny(new[] { '\r', '\n' }) != -1)
        {
            field = quote + field.Replace(quote, quote + quote) + quote;
        }
        context.Fields().Add(field);
    }

    /// <summary>
    /// Adds a field converted by the converter of the value's own type (of T for null), with the
    /// options of that type in the culture of the configuration. A converter that writes its value
    /// as several fields adds them itself and returns null.
    /// </summary>
    public void WriteField<T>(T field)
    {
        Type type = field == null ? typeof(T) : field.GetType();
        ParameterBinder converter = configuration.ConverterCache().ResolveHandler(type);
        TypeHandler options;
        if (!context.Converters().TryGetValue(type, out options))
        {
            TypeHandler culture = new TypeHandler();
            culture.Culture(configuration.GetCulture());
            options = TypeHandler.Merge(new TypeHandler[] { culture, configuration.GetTypeConverterOptionsCache().Resolve(type) });
            context.Converters().Add(type, options);
        }
        context.Options().SetIndex(context.Fields().Count);
        context.Options().SetHandler(converter);
        context.Options().SetOptions(options);
        string text = converter.ConvertToString(field, this, context.Options());
        if (text != null)
        {
            WriteField(text);
        }
    }

    /// <summary>
    /// Adds the fields of record: an object's mapped members, a dynamic record's values or a
    /// primitive value.
    /// </summary>
    public void WriteRecord<T>(T record)
    {
        recordWriters.CreateValueWrapper(record).Write(record);
    }

    /// <summary>
    /// Writes the record's fields and a line end, and starts the next record.
    /// </summary>
    public void NextRecord()
    {
        TextWriter writer = context.GetWriter();
        writer.Write(string.Join(configuration.Delimiter, context.Fields()));
        writer.Write("\r\n");
        context.Fields().Clear();
    }

    /// <summary>
    /// The type a record is written as: T, or the record's own type when T is object.
    /// </summary>
    public Type GetValueType<T>(T value)
    {
        return typeof(T) == typeof(object) ? value.GetType() : typeof(T);
    }

    /// <summary>
    /// A member is written unless it is ignored or is a property without a getter; a constant is
    /// always written.
    /// </summary>
    public bool CanWrite(BindingTarget target)
    {
        MemberMap map = target.Data();
        PropertyInfo property = map.GetMember() as PropertyInfo;
        return !map.GetShouldSerialize() && (map.GetIsReadOnly() || property == null || property.GetGetMethod(true) != null);
    }

    public void Dispose()
    {
        context.GetWriter()?.Flush();
        context.Dispose();
    }
}
