using System;

/// <summary>
/// Enum parameters accept any integer by cast, so each setter checks the numeric range. The
/// defaults are mode 0, polarity ChannelPolarity.Yes and level ChannelLevel.None.
/// </summary>
internal sealed class ChannelConfig
{
    private ChannelMode mode = 0;
    private ChannelPolarity polarity = ChannelPolarity.Yes;
    private ChannelLevel level = ChannelLevel.None;

    public ChannelMode Mode()
    {
        return mode;
    }

    public void Mode(ChannelMode value)
    {
        // The allowed range is 0 through ChannelMode.Yes inclusive.
        if (value < 0 || value > ChannelMode.Yes)
        {
            throw new ArgumentOutOfRangeException(StringTable.Lookup(1354075001));
        }
        mode = value;
    }

    public ChannelPolarity Polarity()
    {
        return polarity;
    }

    public void Polarity(ChannelPolarity value)
    {
        if (value < 0 || value > ChannelPolarity.Yes)
        {
            throw new ArgumentOutOfRangeException(StringTable.Lookup(1354074988));
        }
        polarity = value;
    }

    public ChannelLevel Level()
    {
        return level;
    }

    public void Level(ChannelLevel value)
    {
        if (value < 0 || value > ChannelLevel.Backwards)
        {
            throw new ArgumentOutOfRangeException(StringTable.Lookup(1354074983));
        }
        level = value;
    }
}
