using System.Collections.Generic;
using Newtonsoft.Json.Schema;

/// <summary>
/// A schema built by SchemaBuilder: its keyword values, its child schemas and where it stands in
/// the document. The keywords are looked up by hidden names, so the slots are kept by the order in
/// which the builder fills them: six texts, five optional flags, three optional numbers and four
/// optional counts; the first text names the schema.
/// </summary>
internal sealed class PathSegment
{
    private readonly string[] texts = new string[6];
    private readonly bool?[] flags = new bool?[5];
    private readonly double?[] numbers = new double?[3];
    private readonly int?[] counts = new int?[4];
    private JsonSchemaType? type;
    private JsonSchemaType? disallowed;
    private IDictionary<string, PathSegment> properties;
    private IDictionary<string, PathSegment> patternProperties;
    private IList<PathSegment> items;
    private IList<PathSegment> extended;
    private IList<Node2> values;
    private PathSegment additionalItems;
    private PathSegment additionalProperties;
    private Node2 defaultValue;
    private bool positionalItems;
    private bool allowAdditionalItems = true;
    private bool allowAdditionalProperties = true;
    private bool uniqueItems;
    private bool resolved;
    private string location;
    private string deferredReference;

    public string GetId() => texts[0];

    public void cnk(string value) => texts[0] = value;
    public void cnl(string value) => texts[1] = value;
    public void cnm(string value) => texts[2] = value;
    public void cnn(string value) => texts[3] = value;
    public void cno(string value) => texts[4] = value;
    public void cnp(string value) => texts[5] = value;

    public void cnk(bool? value) => flags[0] = value;
    public void cnl(bool? value) => flags[1] = value;
    public void cnm(bool? value) => flags[2] = value;
    public void cno(bool? value) => flags[3] = value;
    public void cnp(bool? value) => flags[4] = value;

    public void cnk(double? value) => numbers[0] = value;
    public void cnl(double? value) => numbers[1] = value;
    public void cnm(double? value) => numbers[2] = value;

    public void cnk(int? value) => counts[0] = value;
    public void cnl(int? value) => counts[1] = value;
    public void cnm(int? value) => counts[2] = value;
    public void cnn(int? value) => counts[3] = value;

    /// <summary>
    /// The allowed types; cnl gives the disallowed ones.
    /// </summary>
    public void cnk(JsonSchemaType? value) => type = value;
    public void cnl(JsonSchemaType? value) => disallowed = value;

    public IDictionary<string, PathSegment> plh() => properties;
    public void cnk(IDictionary<string, PathSegment> value) => properties = value;
    public IDictionary<string, PathSegment> pky() => patternProperties;
    public void cnl(IDictionary<string, PathSegment> value) => patternProperties = value;

    public IList<PathSegment> pkv() => items;
    public void cnk(IList<PathSegment> value) => items = value;
    public IList<PathSegment> plj() => extended;
    public void cnl(IList<PathSegment> value) => extended = value;

    public IList<Node2> pkz() => values;
    public void cnk(IList<Node2> value) => values = value;

    public PathSegment pkx() => additionalItems;
    public void cnk(PathSegment value) => additionalItems = value;
    public PathSegment plg() => additionalProperties;
    public void cnl(PathSegment value) => additionalProperties = value;

    public void cnk(Node2 value) => defaultValue = value;

    /// <summary>
    /// True when the items are a list of schemas, one for each position.
    /// </summary>
    public void cnk(bool value) => positionalItems = value;
    public void cnl(bool value) => allowAdditionalItems = value;
    public void cnm(bool value) => uniqueItems = value;
    public void cnn(bool value) => allowAdditionalProperties = value;

    /// <summary>
    /// Set once the references below this schema have been resolved.
    /// </summary>
    public bool pls() => resolved;
    public void cno(bool value) => resolved = value;

    /// <summary>
    /// Where the schema was built from, as a reference path.
    /// </summary>
    public string cnq() => location;
    public void cnq(string value) => location = value;

    /// <summary>
    /// The reference of a placeholder schema, still to be resolved.
    /// </summary>
    public string cns() => deferredReference;
    public void cnr(string value) => deferredReference = value;
}
