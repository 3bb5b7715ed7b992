/// <summary>
/// Holds a record's flag byte, a primary column, a title, two column arrays and a footer column,
/// each through a plain getter and setter with no checks or copying. IsFirstFlagSet tests bit 0
/// (value 1) and IsSecondFlagSet tests bit 1 (value 2) of the flag byte. For example, flags 3 sets
/// both bits and flags 2 sets only the second. Kind always reports 0 for this component type.
/// </summary>
internal sealed class RecordSlot : BaseComponent
{
    private byte flags;
    private Column primary;
    private string title;
    private Column[] items;
    private Column[] extras;
    private Column footer;

    public byte GetFlags()
    {
        return flags;
    }

    public void SetFlags(byte value)
    {
        flags = value;
    }

    public bool IsSecondFlagSet()
    {
        return (GetFlags() & 2) != 0;
    }

    public bool IsFirstFlagSet()
    {
        return (GetFlags() & 1) != 0;
    }

    public Column GetPrimary()
    {
        return primary;
    }

    public void SetPrimary(Column value)
    {
        primary = value;
    }

    public string GetTitle()
    {
        return title;
    }

    public void SetTitle(string value)
    {
        title = value;
    }

    public Column[] GetItems()
    {
        return items;
    }

    public void SetItems(Column[] value)
    {
        items = value;
    }

    public Column[] GetExtras()
    {
        return extras;
    }

    public void SetExtras(Column[] value)
    {
        extras = value;
    }

    public Column GetFooter()
    {
        return footer;
    }

    public void SetFooter(Column value)
    {
        footer = value;
    }

    public override byte Kind()
    {
        return 0;
    }
}
