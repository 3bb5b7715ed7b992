using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

/// <summary>
/// The CSV reader: reads records through its parser and gives their fields as text or converted
/// by the configuration's converters, and creates records of a type through the type's class map.
/// </summary>
internal sealed partial class BindingEvaluator : EvaluatorBase, IRecordReader
{
    public IEnumerable<object> EvaluateAll(object input)
    {
        // With a header row that isn't read yet, the first record is read as the header and checked
        // against the type's map before the records.
        if (expression.GetConfiguration().HasHeaderRecord() && expression.headerRecord == null)
        {
            if (!Read())
            {
                yield break;
            }
            ReadHeader();
            Bind(input);
        }

        while (Read())
        {
            object value;
            try
            {
                value = evaluator.Value.CreateConverter((Type)input).Create((Type)input);
            }
            catch (Exception ex)
            {
                // Lookup errors pass through unchanged; any other exception is wrapped with the
                // reading state attached.
                LookupException error = ex as LookupException ?? new ExpressionException(expression, StringTable.Lookup(1354040155), ex);
                // With no handler the error is thrown; a handler returning false skips this value
                // and evaluation continues.
                if (expression.GetConfiguration().GetErrorHandler()?.Invoke(error) ?? true)
                {
                    if (ex is LookupException)
                    {
                        // A bare throw keeps the original stack trace of the lookup error.
                        throw;
                    }
                    throw error;
                }
                continue;
            }
            yield return value;
        }
    }

    private readonly ICsvParser parser;

    /// <summary>
    /// The reading state of the parser: current record, header, caches and settings.
    /// </summary>
    private readonly CsvReader expression;

    private readonly Lazy<SerializerFactory> evaluator;

    public BindingEvaluator(TextReader reader) : this(new CsvParser(reader))
    {
    }

    public BindingEvaluator(TextReader reader, CsvConfiguration configuration) : this(new CsvParser(reader, configuration))
    {
    }

    public BindingEvaluator(ICsvParser parser)
    {
        this.parser = parser;
        expression = parser.GetContext();
        evaluator = new Lazy<SerializerFactory>(() => new SerializerFactory(this));
    }

    public CsvReader GetContext()
    {
        return expression;
    }

    public IWriterConfiguration GetConfiguration()
    {
        return expression.GetConfiguration();
    }

    public string this[int index]
    {
        get
        {
            return GetField(index);
        }
    }

    /// <summary>
    /// Moves to the next record; false at the end of the text.
    /// </summary>
    public bool Read()
    {
        return parser.Read() != null;
    }

    /// <summary>
    /// Takes the current record as the header row, so that fields can be found by header name.
    /// </summary>
    public void ReadHeader()
    {
        if (expression.currentRecord == null)
        {
            throw new ReaderException(expression, "No record has been read to take as the header.");
        }
        expression.headerRecord = expression.currentRecord;
        expression.headerIndexes.Clear();
        for (int i = 0; i < expression.headerRecord.Length; i++)
        {
            string name = GetConfiguration().GetPropertyNameFormatter()(expression.headerRecord[i], i);
            List<int> indexes;
            if (!expression.headerIndexes.TryGetValue(name, out indexes))
            {
                indexes = new List<int>();
                expression.headerIndexes.Add(name, indexes);
            }
            indexes.Add(i);
        }
    }

    /// <summary>
    /// The field under the first of names found in the header (its index-th one where the name
    /// repeats), or -1.
    /// </summary>
    public int GetFieldIndex(string[] names, int index)
    {
        for (int i = 0; i < names.Length; i++)
        {
            List<int> indexes;
            if (expression.headerIndexes.TryGetValue(GetConfiguration().GetPropertyNameFormatter()(names[i], i) ?? string.Empty, out indexes))
            {
                return index < indexes.Count ? indexes[index] : -1;
            }
        }
        return -1;
    }

    public string GetField(int index)
    {
        expression.currentIndex = index;
        return expression.currentRecord[index];
    }

    /// <summary>
    /// Null when the header has no such name.
    /// </summary>
    public string GetField(string name)
    {
        int index = GetFieldIndex(new string[] { name }, 0);
        return index == -1 ? null : GetField(index);
    }

    /// <summary>
    /// The field converted by the converter of type, with the options of the type in the culture
    /// of the configuration.
    /// </summary>
    public object GetField(Type type, int index)
    {
        ParameterBinder converter = GetConfiguration().ConverterCache().ResolveHandler(type);
        TypeHandler options;
        if (!expression.typeMaps.TryGetValue(type, out options))
        {
            TypeHandler culture = new TypeHandler();
            culture.Culture(GetConfiguration().GetCulture());
            options = TypeHandler.Merge(new TypeHandler[] { culture, GetConfiguration().GetTypeConverterOptionsCache().Resolve(type) });
            expression.typeMaps.Add(type, options);
        }
        expression.defaultSettings.SetIndex(index);
        expression.defaultSettings.SetHandler(converter);
        expression.defaultSettings.SetOptions(options);
        return converter.ConvertFromString(GetField(index), this, expression.defaultSettings);
    }

    public T GetField<T>(int index)
    {
        return (T)GetField(typeof(T), index);
    }

    /// <summary>
    /// False, with the default value, when the field is missing or can't be converted.
    /// </summary>
    public bool TryGetField<T>(int index, out T field)
    {
        try
        {
            field = GetField<T>(index);
            return true;
        }
        catch
        {
            field = default(T);
            return false;
        }
    }

    public bool TryGetField<T>(string name, int index, out T field)
    {
        int fieldIndex = GetFieldIndex(new string[] { name }, index);
        if (fieldIndex == -1)
        {
            field = default(T);
            return false;
        }
        return TryGetField(fieldIndex, out field);
    }

    public bool TryGetField(Type type, string name, int index, out object field)
    {
        int fieldIndex = GetFieldIndex(new string[] { name }, index);
        try
        {
            field = GetField(type, fieldIndex);
            return true;
        }
        catch
        {
            field = null;
            return false;
        }
    }

    /// <summary>
    /// A member is read unless it is ignored or is a property without a setter.
    /// </summary>
    public bool ShouldApply(BindingTarget target)
    {
        PropertyInfo property = target.Data().GetMember() as PropertyInfo;
        return !target.Data().GetShouldSerialize() && (property == null || property.GetSetMethod(true) != null);
    }

    public bool ShouldApply(MemberBinder binder)
    {
        PropertyInfo property = binder.GetBinding().GetMember() as PropertyInfo;
        return property == null || property.GetSetMethod(true) != null;
    }

    /// <summary>
    /// Checks the header against the map of the record type (made and registered when the type has
    /// none): every member read by name must find its header, unless it is optional or has a
    /// default, a constant or a conversion of its own.
    /// </summary>
    private void Bind(object input)
    {
        Type type = (Type)input;
        if (GetConfiguration().GetMaps()[type] == null)
        {
            GetConfiguration().GetMaps().Register(GetConfiguration().CreateMap(type));
        }
        Bind(GetConfiguration().GetMaps()[type]);
    }

    private void Bind(ClassMapBase map)
    {
        foreach (BindingTarget target in map.MemberMaps())
        {
            MemberMap data = target.Data();
            if (!ShouldApply(target) || data.GetValueExpression() != null || data.GetIsReadOnly() || data.GetIsKey() || data.GetIsEnabled() || data.GetIsIgnored() && !data.GetIsRequired())
            {
                continue;
            }
            if (GetFieldIndex(data.GetRegistry().ToArray(), data.GetOrder()) == -1)
            {
                throw new ReaderException(expression, "The header has no field named '" + string.Join("' or '", data.GetRegistry()) + "'.");
            }
        }
        foreach (MemberBinder binder in map.ReferenceMaps())
        {
            if (ShouldApply(binder))
            {
                Bind(binder.GetBinding().GetOwner());
            }
        }
    }

    public void Dispose()
    {
        parser.Dispose();
    }
}
