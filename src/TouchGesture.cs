/// <summary>
/// The touch-down gesture: every touch is the same gesture.
/// </summary>
internal sealed class TouchGesture : EquatableBase
{
    public override bool Equals(EquatableBase other)
    {
        return other is TouchGesture;
    }
}
