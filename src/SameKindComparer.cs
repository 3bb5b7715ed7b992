/// <summary>
/// Counts any instance of this exact type as equal; nothing else.
/// </summary>
internal sealed class SameKindComparer : EquatableBase {
    public override bool Equals(EquatableBase other) {
        return other is SameKindComparer;
    }
}
