/// <summary>
/// A 128-bit id held as four 32-bit parts. FromParts takes them last part first, as PacketReader
/// reads them off the wire; Part0() is the part that BinaryPacketWriter writes first.
/// </summary>
public struct Uuid128
{
    private uint part0;
    private uint part1;
    private uint part2;
    private uint part3;

    public static void FromParts(out Uuid128 value, uint part3, uint part2, uint part1, uint part0)
    {
        value.part0 = part0;
        value.part1 = part1;
        value.part2 = part2;
        value.part3 = part3;
    }

    public uint Part0() => part0;

    public uint Part1() => part1;

    public uint Part2() => part2;

    public uint Part3() => part3;
}
