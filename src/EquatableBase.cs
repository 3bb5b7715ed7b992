using System;

/// <summary>
/// A gesture the controller binds a command to (mouse button, key, wheel, touch ...). Two gestures
/// are the same when the subclass says so; the controller finds a binding by that equality.
/// </summary>
internal abstract class EquatableBase : IEquatable<EquatableBase>
{
    public abstract bool Equals(EquatableBase other);

    public override bool Equals(object obj)
    {
        return Equals(obj as EquatableBase);
    }

    /// <summary>Gestures of one kind share a hash; Equals tells them apart.</summary>
    public override int GetHashCode()
    {
        return GetType().GetHashCode();
    }
}
