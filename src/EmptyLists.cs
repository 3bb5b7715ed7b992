using System.Collections.Generic;

internal static class EmptyLists
{
    /// <summary>
    /// Shared by every node without children or attributes; never added to.
    /// </summary>
    public static readonly List<IXmlAttributeContainer> Nodes = new List<IXmlAttributeContainer>();
}
