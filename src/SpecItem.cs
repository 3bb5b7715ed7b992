/// <summary>
/// One argument that SpecList parses: a word (EmptyStringDictionary), a [a,b] list (LineList) or a
/// [k:v] map (ConfigMap).
/// </summary>
internal interface SpecItem
{
    SpecItemKind Kind { get; }
}
