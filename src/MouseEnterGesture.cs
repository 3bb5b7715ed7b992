/// <summary>
/// The mouse-enter gesture, with the modifier keys held.
/// </summary>
internal sealed class MouseEnterGesture : EquatableBase
{
    private readonly ChartModifierKeys flags;

    public MouseEnterGesture(ChartModifierKeys flags = default(ChartModifierKeys))
    {
        this.flags = flags;
    }

    public override bool Equals(EquatableBase other)
    {
        return other is MouseEnterGesture key && key.flags == flags;
    }
}
