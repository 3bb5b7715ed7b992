using System.Collections.Generic;

/// <summary>
/// A [key:value, ...] argument of a SpecList.
/// </summary>
internal sealed class ConfigMap : SpecItem
{
    internal Dictionary<string, string> entries = new Dictionary<string, string>();

    public SpecItemKind Kind => SpecItemKind.Map;
}
