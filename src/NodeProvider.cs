/// <summary>
/// A condition of a filter query, tested against each candidate node.
/// </summary>
internal abstract class NodeProvider
{
    internal ContextHandle owner;

    protected NodeProvider(ContextHandle @operator)
    {
        owner = @operator;
    }

    public abstract bool Matches(Node2 root, Node2 current);
}
