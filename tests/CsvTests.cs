using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using Xunit;

public class CsvTests
{
    [Fact]
    public void ReaderReadsRecordsThroughItsClassMap()
    {
        // A buffer of 8 chars makes the parser refill and keep partial fields across the text.
        var config = new CsvConfiguration { BufferSize = 8 };
        config.SetCulture(CultureInfo.InvariantCulture);
        config.GetMaps().Register(new RowMap());
        string text = "id,label,count,day,extra\r\n"
            + "0f8fad5b-d9cb-469f-a165-70867728950e,\"Smith, \"\"J\"\"\",7,friday,x\r\n"
            + "\r\n"
            + "9b1deb4d-3b7d-4bad-9bdd-2b0d7b3dcb6d,plain,,MONDAY,y\n"
            + "6ec0bd7f-11c0-43da-975e-2a8ad9ebae0b,\"two\nlines\",3,2,z";
        var reader = new BindingEvaluator(new StringReader(text), config);

        List<Row> rows = reader.EvaluateAll(typeof(Row)).Cast<Row>().ToList();

        Assert.Equal(3, rows.Count);
        Assert.Equal(new Guid("0f8fad5b-d9cb-469f-a165-70867728950e"), rows[0].Id);
        Assert.Equal("Smith, \"J\"", rows[0].Label);
        Assert.Equal(7, rows[0].Count);
        Assert.Equal(DayOfWeek.Friday, rows[0].Day);
        Assert.Equal("fixed", rows[0].Note);
        Assert.Equal("x", rows[0].Inner.Extra);
        Assert.Equal(-1, rows[1].Count);                       // an empty field takes the default
        Assert.Equal(DayOfWeek.Monday, rows[1].Day);
        Assert.Equal("two\nlines", rows[2].Label);
        Assert.Equal(DayOfWeek.Tuesday, rows[2].Day);
    }

    [Fact]
    public void ReaderReadsByPositionWithoutHeaderAndIntoDynamicRecords()
    {
        var config = new CsvConfiguration();
        config.SetHasHeaderRecord(false);
        config.Delimiter = ";";
        var reader = new BindingEvaluator(new StringReader("a;1;2;3\nb;4\n"), config);

        Assert.True(reader.Read());
        Assert.Equal(new[] { "a", "1", "2", "3" }, reader.GetContext().currentRecord);
        Assert.Equal(3, reader.GetField<int>(3));
        var map = new MemberMap(typeof(Numbers).GetProperty("Values"));
        map.SetIndex(1);
        object list = new ListValueConverter().ConvertFromString(null, reader, map);
        Assert.Equal(new[] { 1, 2, 3 }, (List<int>)list);

        var headed = new BindingEvaluator(new StringReader("name,size\nbox,4\n"));
        var records = headed.EvaluateAll(typeof(object)).Cast<IDictionary<string, object>>().ToList();
        Assert.Equal("box", records.Single()["name"]);
        Assert.Equal("4", records.Single()["size"]);
    }

    [Fact]
    public void DateConvertersReadAndWriteTheMembersFormat()
    {
        MemberMap map = Map("When");
        map.GetOptions().Aliases(new[] { "yyyy-MM-dd HH:mm" });
        object date = Read(new DateTimeParser(), "2024-03-05 17:45", map);
        Assert.Equal(new DateTime(2024, 3, 5, 17, 45, 0), date);
        Assert.Equal("2024-03-05 17:45", Write(new DateTimeParser(), date, map));

        object offset = Read(new DateTimeOffsetParser(), "2024-03-05 17:45", map);
        Assert.Equal(new DateTimeOffset(2024, 3, 5, 17, 45, 0, ((DateTimeOffset)offset).Offset), offset);

        MemberMap span = Map("When");
        object time = Read(new TimeSpanParser(), "1.02:03:04", span);
        Assert.Equal(new TimeSpan(1, 2, 3, 4), time);
        Assert.Equal("1.02:03:04", Write(new TimeSpanParser(), time, span));
    }

    [Fact]
    public void GuidAndByteArrayConvertersRoundTrip()
    {
        var guid = new Guid("6ec0bd7f-11c0-43da-975e-2a8ad9ebae0b");
        Assert.Equal(guid, Read(new GuidConverter(), Write(new GuidConverter(), guid, Map("Id")), Map("Id")));

        var base64 = new BinaryStringConverter(BinaryEncoding.Base64);
        byte[] bytes = { 0, 1, 254, 255, 16 };
        string text = Write(base64, bytes, Map("Id"));
        Assert.Equal("AAH+/xA=", text);
        Assert.Equal(bytes, (byte[])Read(base64, text, Map("Id")));
        Assert.Throws<ConverterException>(() => new BinaryStringConverter(BinaryEncoding.Base64 | BinaryEncoding.HexDashes));
    }

    [Fact]
    public void EnumAndScalarConvertersComeFromTheRegistry()
    {
        var registry = new HandlerRegistry();
        ParameterBinder dayConverter = registry.ResolveHandler(typeof(DayOfWeek));
        Assert.IsType<EnumStringConverter>(dayConverter);
        Assert.Same(dayConverter, registry.ResolveHandler(typeof(DayOfWeek)));
        Assert.Equal(DayOfWeek.Sunday, Read(dayConverter, "sunday", Map("Id")));
        Assert.Equal("Sunday", Write(dayConverter, DayOfWeek.Sunday, Map("Id")));

        MemberMap map = Map("Id");
        map.GetOptions().Patterns().Add("yes");
        Assert.Equal(true, Read(registry.ResolveHandler(typeof(bool)), "YES", map));
        Assert.Equal(false, Read(registry.ResolveHandler(typeof(bool)), "0", map));
        Assert.Null(Read(registry.ResolveHandler(typeof(int?)), "", map));
        Assert.Equal(12.5m, Read(registry.ResolveHandler(typeof(decimal?)), "12.5", map));
        Assert.Equal(4000000000u, Read(registry.ResolveHandler(typeof(uint)), "4000000000", map));
        Assert.Equal('x', Read(registry.ResolveHandler(typeof(char)), " x ", map));
    }

    [Fact]
    public void ListsAndDictionariesAreWrittenAsOneFieldAnItem()
    {
        var fields = new FieldList();
        Assert.Null(new ValueConverter().ConvertToString(new List<int> { 4, 5 }, fields, Map("Id")));
        Assert.Null(new DictionaryConverter().ConvertToString(new Dictionary<string, string> { { "k", "v" } }, fields, Map("Id")));
        Assert.Equal(new[] { "4", "5", "v" }, fields.Fields);

        var reader = new BindingEvaluator(new StringReader("a,b\n4,5\n"));
        reader.Read();
        reader.ReadHeader();
        reader.Read();
        MemberMap map = new MemberMap(typeof(Numbers).GetProperty("ByName"));
        map.SetIndex(0);
        var dictionary = (Dictionary<string, int>)new DictionaryHandler().ConvertFromString(null, reader, map);
        Assert.Equal(new Dictionary<string, int> { { "a", 4 }, { "b", 5 } }, dictionary);
    }

    [Fact]
    public void BadFieldsReachTheErrorPaths()
    {
        var config = new CsvConfiguration();
        config.SetCulture(CultureInfo.InvariantCulture);
        config.GetMaps().Register(new RowMap());
        string header = "id,label,count,day,extra\n";
        string good = "0f8fad5b-d9cb-469f-a165-70867728950e,a,1,friday,x\n";

        // A converter's own error passes through unchanged, with the field and the converter.
        var bad = new BindingEvaluator(new StringReader(header + "0f8fad5b-d9cb-469f-a165-70867728950e,a,many,friday,x\n"), config);
        var error = Assert.Throws<ResolveException>(() => bad.EvaluateAll(typeof(Row)).Cast<Row>().ToList());
        Assert.Equal("many", error.GetName());
        Assert.IsType<Int32Handler>(error.GetSource());

        // Any other error is wrapped (a handler that answers false skips the record, below).
        var badGuid = new BindingEvaluator(new StringReader(header + "nope,a,1,friday,x\n" + good), config);
        Assert.IsType<FormatException>(Assert.Throws<ExpressionException>(() => badGuid.EvaluateAll(typeof(Row)).Cast<Row>().ToList()).InnerException);

        // The map's validation rejects a label, and a header without a mapped name is refused.
        var rejected = new BindingEvaluator(new StringReader(header + "0f8fad5b-d9cb-469f-a165-70867728950e,bad,1,friday,x\n"), config);
        Assert.Equal("bad", Assert.Throws<DetailedException>(() => rejected.EvaluateAll(typeof(Row)).Cast<Row>().ToList()).Detail());
        var noHeader = new BindingEvaluator(new StringReader("id,label\n" + good), config);
        Assert.Throws<ReaderException>(() => noHeader.EvaluateAll(typeof(Row)).Cast<Row>().ToList());

        Assert.Throws<ResolveException>(() => Read(new HandlerRegistry().ResolveHandler(typeof(Queue<int>)), "1", Map("Id")));

        config.SetErrorHandler(e => false);
        var skipping = new BindingEvaluator(new StringReader(header + "nope,a,1,friday,x\n" + good), config);
        Assert.Equal("a", skipping.EvaluateAll(typeof(Row)).Cast<Row>().Single().Label);
    }

    [Fact]
    public void WriterAndReaderRoundTripThroughTheClassMap()
    {
        // The writer quotes with the configuration's quote and delimiter, as the parser reads them.
        var config = new CsvConfiguration { Delimiter = ";", Quote = '\'' };
        config.SetCulture(CultureInfo.InvariantCulture);
        config.GetMaps().Register(new RowMap());
        var guid = new Guid("0f8fad5b-d9cb-469f-a165-70867728950e");
        var text = new StringWriter();
        using (var writer = new TableTextWriter(text, config))
        {
            foreach (string name in new[] { "id", "label", "count", "day", "extra" })
            {
                writer.WriteField(name);
            }
            writer.NextRecord();
            writer.WriteField(guid);
            writer.WriteField("it's; two\r\nlines");
            writer.WriteField(12);
            writer.WriteField(DayOfWeek.Friday);
            writer.WriteField("x, \"y\"");
            writer.NextRecord();
        }
        Assert.Equal("id;label;count;day;extra\r\n" + guid + ";'it''s; two\r\nlines';12;Friday;x, \"y\"\r\n", text.ToString());

        Row row = new BindingEvaluator(new StringReader(text.ToString()), config).EvaluateAll(typeof(Row)).Cast<Row>().Single();
        Assert.Equal(guid, row.Id);
        Assert.Equal("it's; two\r\nlines", row.Label);
        Assert.Equal(12, row.Count);
        Assert.Equal(DayOfWeek.Friday, row.Day);
        Assert.Equal("x, \"y\"", row.Inner.Extra);
    }

    [Fact]
    public void ExportCallPatternWritesQuotedCsvText()
    {
        var table = new System.Data.DataTable();
        table.Columns.Add("Name");
        table.Columns.Add("Count", typeof(int));
        table.Columns.Add("Note");
        table.Rows.Add("a,b", 1, "say \"hi\"");
        table.Rows.Add("two\nlines", DBNull.Value, "plain");
        var bytes = new MemoryStream();
        // The forms' own sequence: a header of column names, then the rows' values as objects.
        using (var stream = new StreamWriter(bytes))
        using (var writer = new TableTextWriter(stream))
        {
            foreach (System.Data.DataColumn column in table.Columns) writer.WriteField(column.ColumnName);
            writer.NextRecord();
            foreach (System.Data.DataRow row in table.Rows)
            {
                for (int i = 0; i < table.Columns.Count; i++) writer.WriteField<object>(row[i]);
                writer.NextRecord();
            }
        }
        Assert.Equal("Name,Count,Note\r\n\"a,b\",1,\"say \"\"hi\"\"\"\r\n\"two\nlines\",,plain\r\n", System.Text.Encoding.UTF8.GetString(bytes.ToArray()));
    }

    [Fact]
    public void RecordsOfEachKindAreWrittenByTheirRecordWriter()
    {
        var config = new CsvConfiguration();
        config.SetCulture(CultureInfo.InvariantCulture);
        var text = new StringWriter();
        var writer = new TableTextWriter(text, config);
        writer.WriteField("name");
        writer.WriteField("size");
        writer.NextRecord();
        dynamic expando = new System.Dynamic.ExpandoObject();
        expando.name = "box";
        expando.size = 4;
        writer.WriteRecord<object>(expando);
        writer.NextRecord();
        writer.WriteRecord<object>(new Members("tin", 2.5));
        writer.NextRecord();
        writer.WriteRecord<object>(7);
        writer.WriteRecord(8L);
        writer.NextRecord();
        Assert.Equal("name,size\r\nbox,4\r\ntin,2.5\r\n7,8\r\n", text.ToString());

        var records = new BindingEvaluator(new StringReader(text.ToString()), config).EvaluateAll(typeof(object)).Cast<IDictionary<string, object>>().ToList();
        Assert.Equal(new[] { "box", "tin", "7" }, records.Select(record => record["name"]));
        Assert.Equal(new[] { "4", "2.5", "8" }, records.Select(record => record["size"]));
    }

    [Fact]
    public void ObjectRecordWithoutMappedMembersIsRefused()
    {
        var config = new CsvConfiguration();
        var writer = new TableTextWriter(new StringWriter(), config);
        Assert.Throws<WriterException>(() => writer.WriteRecord(new Empty()));
        Assert.NotNull(config.GetMaps()[typeof(Empty)]);
    }

    private static MemberMap Map(string property)
    {
        var map = new MemberMap(typeof(Row).GetProperty(property));
        map.GetOptions().Culture(CultureInfo.InvariantCulture);
        return map;
    }

    private static object Read(ParameterBinder converter, string text, MemberMap map)
    {
        var row = new BindingEvaluator(new StringReader(text ?? string.Empty));
        return converter.ConvertFromString(text, row, map);
    }

    private static string Write(ParameterBinder converter, object value, MemberMap map)
    {
        return converter.ConvertToString(value, new FieldList(), map);
    }

    public class Row
    {
        public Guid Id { get; set; }
        public string Label { get; set; }
        public int Count { get; set; }
        public DayOfWeek Day { get; set; }
        public string Note { get; set; }
        public DateTime When { get; set; }
        public Extras Inner { get; set; }
    }

    public class Extras
    {
        public string Extra { get; set; }
    }

    public class Numbers
    {
        public List<int> Values { get; set; }
        public Dictionary<string, int> ByName { get; set; }
    }

    public class Empty
    {
    }

    // A dynamic record that isn't an ExpandoObject: its members are named by the record itself.
    private sealed class Members : System.Dynamic.DynamicObject
    {
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public Members(string name, double size)
        {
            values["name"] = name;
            values["size"] = size;
        }

        public override IEnumerable<string> GetDynamicMemberNames()
        {
            return values.Keys;
        }

        public override bool TryGetMember(System.Dynamic.GetMemberBinder binder, out object result)
        {
            return values.TryGetValue(binder.Name, out result);
        }
    }

    private sealed class RowMap : MemberMapper<Row>
    {
        public RowMap()
        {
            MapMember(x => x.Id, true).WithNames("id");
            MapMember(x => x.Label, true).WithNames("label").AddFilter(label => label != "bad");
            MapMember(x => x.Count, true).WithNames("count").AddItem(-1);
            MapMember(x => x.Day, true).WithNames("day");
            MapMember(x => x.Note, true).SetConstant("fixed");
            MapMember(x => x.Inner.Extra, true).WithNames("extra");
        }
    }

    private sealed class FieldList : Target
    {
        public readonly List<string> Fields = new List<string>();

        public HostProvider GetContext()
        {
            return null;
        }

        public IWriterConfiguration Options()
        {
            return null;
        }

        public void WriteField(string field)
        {
            Fields.Add(field);
        }

        public void WriteField<T>(T field)
        {
            Fields.Add(Convert.ToString(field, CultureInfo.InvariantCulture));
        }
    }
}
