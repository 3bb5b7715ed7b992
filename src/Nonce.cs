/*
 * Wraps a byte array that must be non-null and exactly 12 bytes long.
 */
using System;

internal sealed class Nonce
{
  public Nonce(byte[] value)
  {
    Guard.RequireNotNull(value, StringTable.Lookup(1354069541));
    // Any other length, such as 8 or 16, is rejected.
    if (value.Length != 12)
      throw new ArgumentException(StringTable.Lookup(1354069529), StringTable.Lookup(1354070004));
    this.value = value;
  }

  public byte[] GetNonce()
  {
    // Returns the array passed to the constructor itself, not a copy.
    return value;
  }

  private readonly byte[] value;
}
