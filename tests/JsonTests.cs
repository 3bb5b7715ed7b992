using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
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

public class RegexHolder
{
    [JsonConverter(typeof(RegexJsonConverter))]
    public Regex Value;
}
