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

    public void SetId(string value) => texts[0] = value;
    public void SetText1(string value) => texts[1] = value;
    public void SetText2(string value) => texts[2] = value;
    public void SetText3(string value) => texts[3] = value;
    public void SetText4(string value) => texts[4] = value;
    public void SetText5(string value) => texts[5] = value;

    public void SetFlag0(bool? value) => flags[0] = value;
    public void SetFlag1(bool? value) => flags[1] = value;
    public void SetFlag2(bool? value) => flags[2] = value;
    public void SetFlag3(bool? value) => flags[3] = value;
    public void SetFlag4(bool? value) => flags[4] = value;

    public void SetNumber0(double? value) => numbers[0] = value;
    public void SetNumber1(double? value) => numbers[1] = value;
    public void SetNumber2(double? value) => numbers[2] = value;

    public void SetCount0(int? value) => counts[0] = value;
    public void SetCount1(int? value) => counts[1] = value;
    public void SetCount2(int? value) => counts[2] = value;
    public void SetCount3(int? value) => counts[3] = value;

    /// <summary>
    /// The allowed types; SetDisallowedType gives the disallowed ones.
    /// </summary>
    public void SetType(JsonSchemaType? value) => type = value;
    public void SetDisallowedType(JsonSchemaType? value) => disallowed = value;

    public IDictionary<string, PathSegment> GetProperties() => properties;
    public void SetProperties(IDictionary<string, PathSegment> value) => properties = value;
    public IDictionary<string, PathSegment> GetPatternProperties() => patternProperties;
    public void SetPatternProperties(IDictionary<string, PathSegment> value) => patternProperties = value;

    public IList<PathSegment> GetItems() => items;
    public void SetItems(IList<PathSegment> value) => items = value;
    public IList<PathSegment> GetExtended() => extended;
    public void SetExtended(IList<PathSegment> value) => extended = value;

    public IList<Node2> GetEnumValues() => values;
    public void SetEnumValues(IList<Node2> value) => values = value;

    public PathSegment GetAdditionalItems() => additionalItems;
    public void SetAdditionalItems(PathSegment value) => additionalItems = value;
    public PathSegment GetAdditionalProperties() => additionalProperties;
    public void SetAdditionalProperties(PathSegment value) => additionalProperties = value;

    public void SetDefaultValue(Node2 value) => defaultValue = value;

    /// <summary>
    /// True when the items are a list of schemas, one for each position.
    /// </summary>
    public void SetPositionalItems(bool value) => positionalItems = value;
    public void SetAllowAdditionalItems(bool value) => allowAdditionalItems = value;
    public void SetUniqueItems(bool value) => uniqueItems = value;
    public void SetAllowAdditionalProperties(bool value) => allowAdditionalProperties = value;

    /// <summary>
    /// Set once the references below this schema have been resolved.
    /// </summary>
    public bool IsResolved() => resolved;
    public void SetResolved(bool value) => resolved = value;

    /// <summary>
    /// Where the schema was built from, as a reference path.
    /// </summary>
    public string GetLocation() => location;
    public void SetLocation(string value) => location = value;

    /// <summary>
    /// The reference of a placeholder schema, still to be resolved.
    /// </summary>
    public string GetDeferredReference() => deferredReference;
    public void SetDeferredReference(string value) => deferredReference = value;
}
