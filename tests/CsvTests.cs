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
        object list = new ListValueConverter().__n7c63e75336e51cf9e6cd47b6(null, reader, map);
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

        object offset = Read(new akh(), "2024-03-05 17:45", map);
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
        Assert.Null(new ValueConverter().__n7c63e75336e51cf9e6cd47b6(new List<int> { 4, 5 }, fields, Map("Id")));
        Assert.Null(new DictionaryConverter().__n7c63e75336e51cf9e6cd47b6(new Dictionary<string, string> { { "k", "v" } }, fields, Map("Id")));
        Assert.Equal(new[] { "4", "5", "v" }, fields.Fields);

        var reader = new BindingEvaluator(new StringReader("a,b\n4,5\n"));
        reader.Read();
        reader.ReadHeader();
        reader.Read();
        MemberMap map = new MemberMap(typeof(Numbers).GetProperty("ByName"));
        map.SetIndex(0);
        var dictionary = (Dictionary<string, int>)new DictionaryHandler().__n7c63e75336e51cf9e6cd47b6(null, reader, map);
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

    private static MemberMap Map(string property)
    {
        var map = new MemberMap(typeof(Row).GetProperty(property));
        map.GetOptions().Culture(CultureInfo.InvariantCulture);
        return map;
    }

    private static object Read(ParameterBinder converter, string text, MemberMap map)
    {
        var row = new BindingEvaluator(new StringReader(text ?? string.Empty));
        return converter.__n7c63e75336e51cf9e6cd47b6(text, row, map);
    }

    private static string Write(ParameterBinder converter, object value, MemberMap map)
    {
        return converter.__n7c63e75336e51cf9e6cd47b6(value, new FieldList(), map);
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
