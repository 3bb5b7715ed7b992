using System.Collections.Generic;

/// <summary>
/// Selects only the given node.
/// </summary>
internal sealed class SingleSelector : ChartComponent
{
    /// <summary>
    /// Gets a singleton instance of <see cref="SingleSelector"/>.
    /// </summary>
    public static readonly SingleSelector Instance = new SingleSelector();

    /// <inheritdoc />
    public override IEnumerable<Node2> Filter(Node2 member, IEnumerable<Node2> existingThings, bool useValue)
    {
        // The existing nodes and the flag are ignored; the result always holds exactly this one
        // node.
        return new[] { member };
    }
}
