/// <summary>
/// The two BSON boolean values; the writer tells them apart by reference.
/// </summary>
internal sealed partial class ChartBorder : BoundValue
{
    private ChartBorder(bool value) : base(value, Descriptor.Boolean)
    {
    }
}
