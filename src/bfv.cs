/// <summary>
/// The mouse-enter gesture, with the modifier keys held.
/// </summary>
internal sealed class bfv : EquatableBase
{
    private readonly Context2 flags;

    public bfv(Context2 flags = default(Context2))
    {
        this.flags = flags;
    }

    public override bool Equals(EquatableBase other)
    {
        return other is bfv key && key.flags == flags;
    }
}
