/// <summary>
/// One element of a BSON document: its name and its value node.
/// </summary>
internal sealed class DocumentItem
{
    private readonly TypedValueWrapper primary;

    private readonly TreeNode2 secondary;

    public DocumentItem(TypedValueWrapper name, TreeNode2 value)
    {
        primary = name;
        secondary = value;
    }

    public TypedValueWrapper GetPrimary()
    {
        return primary;
    }

    public TreeNode2 GetSecondary()
    {
        return secondary;
    }
}
