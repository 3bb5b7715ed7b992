/// <summary>
/// Creates FrameHeaders from a payload using either the primary or the alternate Cipher, with flags
/// resolved per call from the stored value and the given mode. With the two-argument constructor,
/// both commands are the same, so CreatePrimary and CreateSecondary differ only in name.
/// </summary>
sealed class FrameFactory
{
    readonly Cipher _command;
    readonly ushort _flags;
    readonly Cipher _altcommand;

    public FrameFactory(Cipher command, ushort flags) 
    {
        _command = command;
        _altcommand = command; 
        _flags = flags; 
    }

    public FrameFactory(Cipher command, Cipher altcommand, ushort flags)
    {
        _command = command;
        _altcommand = altcommand; 
        _flags = flags;


    }

    public FrameHeader CreatePrimary(byte[] payload, FrameFlagMode mode)
    {

        ushort flags = ResolveFlags(_flags, mode);
        return new FrameHeader( 
            _command, payload, flags);
    }

    public FrameHeader CreateSecondary(byte[] payload, FrameFlagMode mode)
    {
        ushort flags = ResolveFlags(_flags, mode);
        return new FrameHeader( 
            _altcommand, payload, flags);
    }

    private static ushort ResolveFlags(ushort _flags, FrameFlagMode mode)
    {
        ushort result;
        if (mode != FrameFlagMode.OnBytes)
        {
            // Every mode except OnBytes uses ushort.MaxValue minus the flags, which equals their
            // bitwise complement. For example, 0x00FF becomes 0xFF00.
            result = (ushort)(ushort.MaxValue - _flags);
            return result;
        }
        result = _flags;
        return result;
    }
}
