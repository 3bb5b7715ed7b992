using System;
using System.Collections.Generic;
using System.Dynamic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

public class JsonTests
{
    [Fact]
    public void ConvertersWriteAndReadBackThroughThePackagesSerializer()
    {
        // CanConvert compares the type's name with a hidden string, which never matches here, so
        // the converter is named on the member.
        var holder = new RegexHolder { Value = new Regex("a+b", RegexOptions.IgnoreCase | RegexOptions.Multiline) };
        string regexJson = JsonConvert.SerializeObject(holder);
        // The property names are hidden strings: they show as their placeholders.
        Assert.Equal("{\"Value\":{\"" + StringTable.Lookup(1354071160) + "\":\"a+b\",\"" + StringTable.Lookup(1354071150) + "\":3}}", regexJson);
        Regex back = JsonConvert.DeserializeObject<RegexHolder>(regexJson).Value;
        Assert.Equal("a+b", back.ToString());
        Assert.Equal(holder.Value.Options, back.Options);
        Regex fromText = JsonConvert.DeserializeObject<RegexHolder>("{\"Value\":\"/x/y/sx\"}").Value;
        Assert.Equal("x/y", fromText.ToString());
        Assert.Equal(RegexOptions.Singleline | RegexOptions.ExplicitCapture, fromText.Options);

        var dateConverter = new JavaScriptDateConverter();
        var date = new DateTime(2020, 1, 2, 3, 4, 5, DateTimeKind.Utc);
        string dateJson = JsonConvert.SerializeObject(date, dateConverter);
        Assert.Equal("new " + StringTable.Lookup(1354071826) + "(1577934245000)", dateJson);
        Assert.Equal(date, JsonConvert.DeserializeObject<DateTime>(dateJson, dateConverter));
        Assert.Equal(new DateTimeOffset(date), JsonConvert.DeserializeObject<DateTimeOffset?>(dateJson, dateConverter));

        dynamic read = JsonConvert.DeserializeObject<ExpandoObject>("{\"a\":1,/*c*/\"b\":[true,\"x\",null],\"c\":{\"d\":2.5}}", new JsonDynamicConverter());
        Assert.Equal(1L, read.a);
        Assert.Equal(new object[] { true, "x", null }, ((List<object>)read.b).ToArray());
        Assert.Equal(2.5, read.c.d);
    }

    [Fact]
    public void ConvertersRejectInputTheyCannotRead()
    {
        Assert.Throws<CodedException>(() => JsonConvert.DeserializeObject<RegexHolder>("{\"Value\":{\"other\":1}}"));
        Assert.Throws<CodedException>(() => JsonConvert.DeserializeObject<RegexHolder>("{\"Value\":\"no-slash\"}"));
        Assert.Throws<CodedException>(() => JsonConvert.DeserializeObject<DateTime>("null", new JavaScriptDateConverter()));
        Assert.Throws<CodedException>(() => JsonConvert.DeserializeObject<DateTime>("new Other(1)", new JavaScriptDateConverter()));
        Assert.Throws<CodedException>(() => JsonConvert.DeserializeObject<ExpandoObject>("{\"a\":[1,", new JsonDynamicConverter()));
    }
}

public class JsonQueryTests
{
    private static Node2 Load(string json)
    {
        return Node2.ReadFrom(new JsonTextReader(new StringReader(json)));
    }

    private static string[] Names(IEnumerable<Node2> nodes)
    {
        return nodes.Select(n => (string)n).ToArray();
    }

    [Fact]
    public void FilterQueryFindsTheMatchingItemsOfASmallDocument()
    {
        Node2 root = Load("{\"store\":{\"items\":[{\"name\":\"a\",\"price\":5},{\"name\":\"b\",\"price\":12.5},{\"name\":\"c\",\"price\":20}]},\"name\":\"top\"}");
        // store.items[?(@.price > 10)].name
        var query = new List<ChartComponent>
        {
            new NodeValueResolver("store"),
            new NodeValueResolver("items"),
            new ElementFilterSet(new ConditionFilter(ContextHandle.GreaterThan, new List<ChartComponent> { new NodeValueResolver("price") }, new PrimitiveValue(10L, JTokenType.Integer))),
            new NodeValueResolver("name"),
        };
        List<Node2> found = QueryEvaluator.Evaluate(query, root, root, false).ToList();
        Assert.Equal(new[] { "b", "c" }, Names(found));
        Assert.Equal("store.items[1].name", found[0].GetPath());

        // Loose equality takes 20 and 20.0 as one; a regex condition reads "/text/options".
        var equal = new ElementFilterSet(new ConditionFilter(ContextHandle.Equal, new List<ChartComponent> { new NodeValueResolver("price") }, new PrimitiveValue(20.0, JTokenType.Float)));
        var regex = new ElementFilterSet(new ConditionFilter(ContextHandle.RegexMatch, new List<ChartComponent> { new NodeValueResolver("name") }, new PrimitiveValue("/B/i", JTokenType.String)));
        Node2 items = root["store"]["items"];
        Assert.Equal(new[] { "c" }, Names(new NodeValueResolver("name").Filter(root, equal.Filter(root, new[] { items }, false), false)));
        Assert.Equal(new[] { "b" }, Names(new NodeValueResolver("name").Filter(root, regex.Filter(root, new[] { items }, false), false)));

        // ..name walks the whole tree in document order; [0,2] picks items by index.
        Assert.Equal(new[] { "a", "b", "c", "top" }, Names(new DescendantFinder("name").Filter(root, new[] { root }, false)));
        Assert.Equal(new[] { "a", "c" }, Names(new NodeValueResolver("name").Filter(root, new ValueSequence(new List<int> { 0, 2 }).Filter(root, new[] { items }, false), false)));
    }

    [Fact]
    public void MissingPartsAreSkippedUnlessTheQueryMustMatch()
    {
        Node2 root = Load("{\"items\":[1,2]}");
        Assert.Empty(new NodeValueResolver("none").Filter(root, new[] { root }, false));
        Assert.Throws<ProxyException>(() => new NodeValueResolver("none").Filter(root, new[] { root }, true).ToList());
        Assert.Empty(new ValueSequence(new List<int> { 5 }).Filter(root, new[] { root["items"] }, false));
        Assert.Throws<ProxyException>(() => new ValueSequence(new List<int> { 5 }).Filter(root, new[] { root["items"] }, true).ToList());
    }
}

public class RegexHolder
{
    [JsonConverter(typeof(RegexJsonConverter))]
    public Regex Value;
}
