/// <summary>
/// A column that a record part (RecordSlot, TransferState, SourceItem) refers to.
/// </summary>
internal sealed class Column
{
}
