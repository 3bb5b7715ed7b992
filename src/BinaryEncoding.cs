using System;

/// <summary>
/// How BinaryStringConverter writes a byte array: as hexadecimal (with a prefix, with dashes
/// between the bytes) or as Base64, which excludes the others.
/// </summary>
[Flags]
internal enum BinaryEncoding
{
    None = 0,
    Hexadecimal = 1,
    HexInclude0x = 2,
    HexDashes = 4,
    Base64 = 8
}
