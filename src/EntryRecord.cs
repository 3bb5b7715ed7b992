/// <summary>
/// Holds plain data for one entry: arrays of cursor states and counters, an index, a label, a count
/// and a flag byte. It adds three tests that each read one bit of the flags.
/// </summary>
internal sealed class EntryRecord
{
    private CursorState[] records;
    private Counter2[] tokens;
    private int index;
    private byte flags;
    private string label;
    private int count;

    public Counter2[] GetTokens()
    {
        return tokens;
    }

    public void SetTokens(Counter2[] value)
    {
        tokens = value;
    }

    public CursorState[] GetRecords()
    {
        return records;
    }

    public void SetRecords(CursorState[] value)
    {
        records = value;
    }

    public string GetLabel()
    {
        return label;
    }

    public void SetLabel(string value)
    {
        label = value;
    }

    public int GetCount()
    {
        return count;
    }

    public void SetCount(int value)
    {
        count = value;
    }

    public int GetIndex()
    {
        return index;
    }

    public void SetIndex(int value)
    {
        index = value;
    }

    public byte GetFlags()
    {
        return flags;
    }

    public void SetFlags(byte value)
    {
        flags = value;
    }

    public bool IsHidden()
    {
        // Bit 8 means hidden, bit 1 read-only and bit 4 archived. Bit 2 is never tested, so flags
        // 13 (8+4+1) answers true to all three tests.
        return (GetFlags() & 8) != 0;
    }

    public bool IsReadOnly()
    {
        return (GetFlags() & 1) != 0;
    }

    public bool IsArchived()
    {
        return (GetFlags() & 4) != 0;
    }
}
