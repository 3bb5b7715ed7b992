using System;

/// <summary>
/// Enum parameters accept any integer by cast, so each setter checks the numeric range. The
/// defaults are mode 0, polarity op.Yes and level bpx.None.
/// </summary>
internal sealed class ChannelConfig
{
    private bgw mode = 0;
    private op polarity = op.Yes;
    private bpx level = bpx.None;

    public bgw Mode()
    {
        return mode;
    }

    public void Mode(bgw value)
    {
        // The allowed range is 0 through bgw.Yes inclusive.
        if (value < 0 || value > bgw.Yes)
        {
            throw new ArgumentOutOfRangeException(StringTable.Lookup(1354075001));
        }
        mode = value;
    }

    public op Polarity()
    {
        return polarity;
    }

    public void Polarity(op value)
    {
        if (value < 0 || value > op.Yes)
        {
            throw new ArgumentOutOfRangeException(StringTable.Lookup(1354074988));
        }
        polarity = value;
    }

    public bpx Level()
    {
        return level;
    }

    public void Level(bpx value)
    {
        if (value < 0 || value > bpx.Backwards)
        {
            throw new ArgumentOutOfRangeException(StringTable.Lookup(1354074983));
        }
        level = value;
    }
}
