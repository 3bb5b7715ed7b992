/// <summary>
/// A part that an EntryRecord holds an array of; nothing reads its contents.
/// </summary>
internal sealed class CursorState
{
}
