/// <summary>
/// A BSON regular expression: the pattern and its option letters, each a zero-terminated string.
/// </summary>
internal sealed class PatternPair : TreeNode2
{
    private readonly TypedValueWrapper left;

    private readonly TypedValueWrapper right;

    public PatternPair(string pattern, string options)
    {
        left = new TypedValueWrapper(pattern, false);
        right = new TypedValueWrapper(options, false);
    }

    public TypedValueWrapper GetLeft()
    {
        return left;
    }

    public TypedValueWrapper GetRight()
    {
        return right;
    }

    public override Descriptor Kind()
    {
        return Descriptor.Regex;
    }
}
