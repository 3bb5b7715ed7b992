/// <summary>
/// The mouse-enter gesture, with the modifier keys held.
/// </summary>
internal sealed class MouseEnterGesture : EquatableBase
{
    private readonly Context2 flags;

    public MouseEnterGesture(Context2 flags = default(Context2))
    {
        this.flags = flags;
    }

    public override bool Equals(EquatableBase other)
    {
        return other is MouseEnterGesture key && key.flags == flags;
    }
}
