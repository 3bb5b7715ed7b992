/*
 * Presents records read by a BindingEvaluator through the ADO.NET IDataReader interface. The
 * constructor loads the first record and either consumes it as the header or keeps it for the
 * first Read. After that, Read and every field getter work on the evaluator's current record. All
 * columns are reported as strings, and the typed getters rely on the evaluator's GetField<T>
 * conversion. A field counts as null when its raw text is one of the configured string null
 * markers, and disposing this reader disposes the evaluator.
 */
using System;
using System.Data;
using System.Linq;

internal sealed class ResultReader : IDataReader, IDisposable, IDataRecord
{
    private readonly BindingEvaluator reader;
    /// <summary>
    /// Set when the constructor has already loaded a data record, so that the first Read returns it
    /// instead of advancing past it.
    /// </summary>
    private bool skipNextRead;
    private bool isClosed;

    public ResultReader(BindingEvaluator reader)
    {
        this.reader = reader;
        // Loads the first record before checking whether it is a header. With a header, ReadHeader
        // consumes it and the next Read moves on to the first data row.
        reader.Read();
        if (reader.GetConfiguration().HasHeaderRecord())
        {
            reader.ReadHeader();
            return;
        }
        skipNextRead = true;
    }

    public object this[int i]
    {
        get
        {
            return reader[i];
        }
    }

    public object this[string name]
    {
        get
        {
            return reader.GetField(name);
        }
    }

    public int Depth
    {
        get
        {
            return 0;
        }
    }

    public bool IsClosed
    {
        get
        {
            return isClosed;
        }
    }

    private void SetClosed(bool value)
    {
        isClosed = value;
    }

    public int RecordsAffected
    {
        get
        {
            return 0;
        }
    }

    /// <summary>
    /// Taken from the current record, so the count can change from one record to the next.
    /// </summary>
    public int FieldCount
    {
        get
        {
            return reader.GetContext().currentRecord.Length;
        }
    }

    public void Close()
    {
        Dispose();
    }

    /// <summary>
    /// Close goes through here too. The evaluator is disposed first, and only then is IsClosed set.
    /// </summary>
    public void Dispose()
    {
        reader.Dispose();
        SetClosed(true);
    }

    public bool GetBoolean(int i)
    {
        return reader.GetField<bool>(i);
    }

    public byte GetByte(int i)
    {
        return reader.GetField<byte>(i);
    }

    /// <summary>
    /// Copies length bytes starting at fieldOffset into the buffer at bufferOffset, and returns the
    /// full length of the field rather than the number of bytes copied. Array.Copy throws when
    /// either range runs past the end of its array.
    /// </summary>
    public long GetBytes(int i, long fieldOffset, byte[] buffer, int bufferOffset, int length)
    {
        byte[] bytes = reader.GetField<byte[]>(i);
        Array.Copy(bytes, fieldOffset, buffer, bufferOffset, length);
        return bytes.Length;
    }

    public char GetChar(int i)
    {
        return reader.GetField<char>(i);
    }

    public long GetChars(int i, long fieldOffset, char[] buffer, int bufferOffset, int length)
    {
        // Turns the field's text into a char array, then copies and returns the length the same
        // way as GetBytes.
        char[] chars = reader.GetField(i).ToArray();
        Array.Copy(chars, fieldOffset, buffer, bufferOffset, length);
        return chars.Length;
    }

    public IDataReader GetData(int i)
    {
        return null;
    }

    /// <summary>
    /// Every column reports the string type name, which matches GetFieldType.
    /// </summary>
    public string GetDataTypeName(int i)
    {
        return typeof(string).Name;
    }

    public DateTime GetDateTime(int i)
    {
        return reader.GetField<DateTime>(i);
    }

    public decimal GetDecimal(int i)
    {
        return reader.GetField<decimal>(i);
    }

    public double GetDouble(int i)
    {
        return reader.GetField<double>(i);
    }

    public Type GetFieldType(int i)
    {
        return typeof(string);
    }

    public float GetFloat(int i)
    {
        return reader.GetField<float>(i);
    }

    public Guid GetGuid(int i)
    {
        return reader.GetField<Guid>(i);
    }

    public short GetInt16(int i)
    {
        return reader.GetField<short>(i);
    }

    public int GetInt32(int i)
    {
        return reader.GetField<int>(i);
    }

    public long GetInt64(int i)
    {
        return reader.GetField<long>(i);
    }

    public string GetName(int i)
    {
        // With no header configured there are no names, so every ordinal gets an empty string.
        if (!reader.GetConfiguration().HasHeaderRecord())
        {
            return string.Empty;
        }
        return reader.GetContext().headerRecord[i];
    }

    public int GetOrdinal(string name)
    {
        // Array.IndexOf gives -1 when no header entry equals the name.
        return Array.IndexOf<string>(reader.GetContext().headerRecord, name);
    }

    public DataTable GetSchemaTable()
    {
        // Builds a schema table with 25 columns whose names come from the string table. It adds
        // one row per header name, so without a header the table has its columns but no rows.
        DataTable table = new DataTable(StringTable.Lookup(1354040704));
        table.Columns.Add(StringTable.Lookup(1354040690), typeof(bool));
        table.Columns.Add(StringTable.Lookup(1354040668), typeof(long));
        table.Columns.Add(StringTable.Lookup(1354040644), typeof(long));
        table.Columns.Add(StringTable.Lookup(1354040620));
        table.Columns.Add(StringTable.Lookup(1354040602));
        table.Columns.Add(StringTable.Lookup(1354040583));
        table.Columns.Add(StringTable.Lookup(1354040041));
        table.Columns.Add(StringTable.Lookup(1354040022));
        table.Columns.Add(StringTable.Lookup(1354040002));
        table.Columns.Add(StringTable.Lookup(1354039979));
        table.Columns.Add(StringTable.Lookup(1354039956), typeof(MappingType));
        table.Columns.Add(StringTable.Lookup(1354039936), typeof(int));
        table.Columns.Add(StringTable.Lookup(1354039916), typeof(int));
        table.Columns.Add(StringTable.Lookup(1354039901), typeof(Type));
        table.Columns.Add(StringTable.Lookup(1354039884), typeof(object));
        table.Columns.Add(StringTable.Lookup(1354039871));
        table.Columns.Add(StringTable.Lookup(1354039848), typeof(bool));
        table.Columns.Add(StringTable.Lookup(1354039830), typeof(bool));
        table.Columns.Add(StringTable.Lookup(1354039818), typeof(bool));
        table.Columns.Add(StringTable.Lookup(1354040319), typeof(bool));
        table.Columns.Add(StringTable.Lookup(1354040296), typeof(bool));
        table.Columns.Add(StringTable.Lookup(1354040283), typeof(bool));
        table.Columns.Add(StringTable.Lookup(1354040266), typeof(short));
        table.Columns.Add(StringTable.Lookup(1354040241), typeof(short));
        table.Columns.Add(StringTable.Lookup(1354040220), typeof(int));
        if (reader.GetConfiguration().HasHeaderRecord())
        {
            for (int i = 0; i < reader.GetContext().headerRecord.Length; i++)
            {
                DataRow row = table.NewRow();
                // Each row stores the header name in two columns, the ordinal i, int.MaxValue,
                // typeof(string) and DbType.String, and leaves the rest as fixed flags, nulls or
                // DBNull.
                row[StringTable.Lookup(1354040690)] = true;
                row[StringTable.Lookup(1354040668)] = DBNull.Value;
                row[StringTable.Lookup(1354040644)] = DBNull.Value;
                row[StringTable.Lookup(1354040620)] = null;
                row[StringTable.Lookup(1354040602)] = reader.GetContext().headerRecord[i];
                row[StringTable.Lookup(1354040583)] = null;
                row[StringTable.Lookup(1354040041)] = null;
                row[StringTable.Lookup(1354040022)] = null;
                row[StringTable.Lookup(1354040002)] = null;
                row[StringTable.Lookup(1354039979)] = reader.GetContext().headerRecord[i];
                row[StringTable.Lookup(1354039956)] = MappingType.Element;
                row[StringTable.Lookup(1354039936)] = i;
                row[StringTable.Lookup(1354039916)] = int.MaxValue;
                row[StringTable.Lookup(1354039901)] = typeof(string);
                row[StringTable.Lookup(1354039884)] = null;
                row[StringTable.Lookup(1354039871)] = null;
                row[StringTable.Lookup(1354039848)] = false;
                row[StringTable.Lookup(1354039830)] = false;
                row[StringTable.Lookup(1354039818)] = false;
                row[StringTable.Lookup(1354040319)] = true;
                row[StringTable.Lookup(1354040296)] = false;
                row[StringTable.Lookup(1354040283)] = false;
                row[StringTable.Lookup(1354040266)] = DBNull.Value;
                row[StringTable.Lookup(1354040241)] = DBNull.Value;
                row[StringTable.Lookup(1354040220)] = DbType.String;
                table.Rows.Add(row);
            }
        }
        return table;
    }

    public string GetString(int i)
    {
        return reader.GetField(i);
    }

    public object GetValue(int i)
    {
        // A null-marker field comes back as DBNull.Value, and any other field comes back as its
        // raw string.
        if (IsDBNull(i))
        {
            return DBNull.Value;
        }
        return reader.GetField(i);
    }

    public int GetValues(object[] values)
    {
        // Writes one entry per field of the current record, so values must hold at least
        // FieldCount elements or an IndexOutOfRangeException is thrown. For example, the record
        // "a", marker, "c" gives "a", DBNull, "c" and returns 3.
        for (int i = 0; i < reader.GetContext().currentRecord.Length; i++)
        {
            object value;
            if (!IsDBNull(i))
            {
                value = reader.GetField(i);
            }
            else
            {
                value = DBNull.Value;
            }
            values[i] = value;
        }
        return reader.GetContext().currentRecord.Length;
    }

    public bool IsDBNull(int i)
    {
        string field = reader.GetField(i);
        // Matches the raw text against the null markers in the string type-converter options, so
        // an empty field counts as null only if an empty marker is configured.
        return reader.GetConfiguration().GetTypeConverterOptionsCache().Resolve<string>().Markers().Contains(field);
    }

    public bool NextResult()
    {
        // Only one result set is exposed.
        return false;
    }

    public bool Read()
    {
        // Returns the record the constructor already loaded once, without calling the evaluator.
        // Every later call advances the evaluator.
        if (skipNextRead)
        {
            skipNextRead = false;
            return true;
        }
        return reader.Read();
    }
}
