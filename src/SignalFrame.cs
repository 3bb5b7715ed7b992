/*
 * A plain data holder for a frame's header values and its sample records. Entries starts as an
 * empty list.
 */
using System.Collections.Generic;

public sealed class SignalFrame
{
    public uint Flags;
    public byte Kind;
    public uint Size;
    public uint Count;
    public List<SampleRecord> Entries = new List<SampleRecord>();
}
