/// <summary>
/// Reads and writes one member's value on any target.
/// </summary>
internal interface Accessor2
{
    void Write(object target, object value);

    object Read(object target);
}
