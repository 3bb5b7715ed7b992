/// <summary>
/// Base of the record parts RecordSlot, TransferState and SourceItem; each reports a fixed kind code.
/// </summary>
internal abstract class BaseComponent
{
    public abstract byte Kind();
}
