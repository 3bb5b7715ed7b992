/// <summary>
/// Holds a value together with the Descriptor given at construction; GetValue returns the value and
/// Kind returns the descriptor, both unchanged.
/// </summary>
internal class BoundValue : TreeNode2
{
    private readonly object value;
    private readonly Descriptor descriptor;
    public BoundValue(object value, Descriptor descriptor)
    {
        this.value = value;
        this.descriptor = descriptor;
    }
    public object GetValue()
    {
        return this.value;
    }
    public override Descriptor Kind()
    {
        return this.descriptor;
    }
}
