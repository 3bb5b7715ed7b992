/// <summary>
/// Wraps a value as a BoundValue with the String descriptor. It adds an ignore-case flag fixed at
/// construction and a settable priority that starts at 0.
/// </summary>
internal sealed class TypedValueWrapper : BoundValue
{
    private int priority;
    private readonly bool ignoreCase;

    public TypedValueWrapper(object value, bool ignoreCase) : base(value, Descriptor.String)
    {
        this.ignoreCase = ignoreCase;
    }

    public int GetPriority()
    {
        return priority;
    }

    public void SetPriority(int value)
    {
        priority = value;
    }

    public bool GetIgnoreCase()
    {
        return ignoreCase;
    }
}
