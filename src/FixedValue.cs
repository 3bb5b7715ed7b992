/// <summary>
/// A tree node that only reports a fixed descriptor; the private constructor means the only
/// instances are the shared Null and Undefined nodes.
/// </summary>
internal sealed class FixedValue : TreeNode2 {
    private readonly Descriptor kind;
    private FixedValue(Descriptor descriptor) {
        kind = descriptor;
    }
    public static readonly TreeNode2 Null = new FixedValue(Descriptor.Null);
    public static readonly TreeNode2 Undefined = new FixedValue(Descriptor.Undefined);
    public override Descriptor Kind() {
        return kind;
    }
}
