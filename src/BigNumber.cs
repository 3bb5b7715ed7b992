using System;
using System.Numerics;

/// <summary>
/// A whole number of any size, read from and written as big-endian magnitude bytes, over
/// System.Numerics.BigInteger.
/// </summary>
internal sealed class BigNumber
{
    private readonly BigInteger value;

    private BigNumber(BigInteger value)
    {
        this.value = value;
    }

    /// <summary>
    /// The magnitude's bytes are big-endian; a sign of -1 makes the number negative, 0 gives zero.
    /// </summary>
    public BigNumber(int sign, byte[] magnitude)
    {
        byte[] littleEndian = new byte[magnitude.Length + 1];
        for (int i = 0; i < magnitude.Length; i++)
        {
            littleEndian[i] = magnitude[magnitude.Length - 1 - i];
        }
        this.value = sign * new BigInteger(littleEndian);
    }

    public static BigNumber ValueOf(ulong value)
    {
        return new BigNumber(new BigInteger(value));
    }

    public int GetBitLength()
    {
        int bits = 0;
        for (BigInteger rest = BigInteger.Abs(this.value); !rest.IsZero; rest >>= 1)
        {
            bits++;
        }
        return bits;
    }

    public int GetByteCount()
    {
        return (this.GetBitLength() + 7) / 8;
    }

    /// <summary>
    /// Writes GetByteCount() big-endian bytes from offset on and returns their count.
    /// </summary>
    public int WriteTo(byte[] output, int offset)
    {
        int count = this.GetByteCount();
        byte[] littleEndian = BigInteger.Abs(this.value).ToByteArray();
        for (int i = 0; i < count; i++)
        {
            output[offset + count - 1 - i] = littleEndian[i];
        }
        return count;
    }

    public BigNumber ModPow(BigNumber exponent, BigNumber modulus)
    {
        return new BigNumber(BigInteger.ModPow(this.value, exponent.value, modulus.value));
    }
}
