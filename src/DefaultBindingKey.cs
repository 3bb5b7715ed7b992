/// <summary>
/// The gesture of the controller's fallback binding (the plot controller binds the reset to it).
/// </summary>
internal sealed class DefaultBindingKey : EquatableBase
{
    public override bool Equals(EquatableBase other)
    {
        return other is DefaultBindingKey;
    }
}
