/// <summary>
/// Pressed is a device's arrival and Released its removal.
/// </summary>
internal enum HotKeyKind
{
    Pressed,
    Released
}
