/// <summary>
/// A 128-bit id as PacketReader.ReadUuid returns it: the four parts of a Uuid128.
/// </summary>
public struct Uuid
{
    private readonly Uuid128 parts;

    private Uuid(Uuid128 parts)
    {
        this.parts = parts;
    }

    public Uuid128 GetParts() => parts;

    public static explicit operator Uuid(Uuid128 parts) => new Uuid(parts);
}
