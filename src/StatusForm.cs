/// <summary>
/// Checks a byte signature against one computed by CipherHelper from the value, a nonce and a
/// cipher. The cipher is built on first use from a modulus and the exponent 65537. Initialization
/// uses double-checked locking on syncRoot, so concurrent first callers build the cipher once. A
/// null signature or value returns false before any setup. The comparison rejects a length
/// mismatch, then stops at the first differing byte.
/// </summary>
internal static class SignatureVerifier
{
    private static SubscriptionScope cipher;

    private static bool initialized;

    private static readonly BigNumber exponent = BigNumber.ValueOf(65537ul);

    private static readonly byte[] modulusBytes = LoadModulus();

    private static readonly object syncRoot = new object();

    private static void EnsureInitialized()
    {
        if (initialized)
        {
            return;
        }

        lock (syncRoot)
        {
            if (initialized)
            {
                return;
            }

            BigNumber modulus = new BigNumber(1, modulusBytes);
            FlaggedPair key = new FlaggedPair(false, modulus, exponent);
            cipher = new SubscriptionScope(true, key, false);
            initialized = true;
        }
    }

    private static byte[] LoadModulus()
    {
        return null;
    }

    public static bool Verify(object value, byte[] signature, ulong nonce)
    {
        if (signature == null)
        {
            return false;
        }

        if (value == null)
        {
            return false;
        }

        EnsureInitialized();
        byte[] expected = CipherHelper.ExpectedSignature(value, nonce, cipher);
        return BytesEqual(signature, expected);
    }

    private static bool BytesEqual(byte[] left, byte[] right)
    {
        if (left.Length != right.Length)
        {
            return false;
        }

        for (int i = 0; i < left.Length; i++)
        {
            if (left[i] != right[i])
            {
                return false;
            }
        }

        return true;
    }
}

/// <summary>
/// Bit helpers on uint values. Some return bytes shifted down, others return them masked in place.
/// </summary>
internal static class BitOperations
{
    public static uint LowByte(this uint value)
    {
        return value & 0xFFu;
    }

    /// <summary>
    /// For example, 0x12345678 gives 0x34.
    /// </summary>
    public static uint ThirdByte(this uint value)
    {
        return value >> 16 & 0xFFu;
    }

    public static uint LowWord(this uint value)
    {
        return value & 0xFFFFu;
    }

    public static uint HighWord(this uint value)
    {
        return value >> 16 & 0xFFFFu;
    }

    /// <summary>
    /// For example, 0x12345678 with word 0xABCD gives 0x1234ABCD.
    /// </summary>
    public static uint ReplaceLowWord(this uint value, uint word)
    {
        return (value & 0xFFFF0000u) + (word & 0xFFFFu);
    }

    /// <summary>
    /// Bits of word above 16 are lost in the shift. For example, 0x12345678 with 0xABCD gives
    /// 0xABCD5678.
    /// </summary>
    public static uint ReplaceHighWord(this uint value, uint word)
    {
        return (value & 0xFFFFu) + (word << 16);
    }

    /// <summary>
    /// C# masks shift counts to five bits, so a count of 0 returns the value unchanged. For
    /// example, 0x80000001 rotated by 1 gives 0x00000003.
    /// </summary>
    public static uint RotateLeft(this uint value, int count)
    {
        return value << count | value >> 32 - count;
    }

    public static uint RotateRight(this uint value, int count)
    {
        return value >> count | value << 32 - count;
    }

    /// <summary>
    /// Moves second into first and the receiver into second; it exchanges the two only when the
    /// receiver equals first.
    /// </summary>
    public static void Swap(this uint value, ref uint first, ref uint second)
    {
        first = second;
        second = value;
    }

    /// <summary>
    /// The byte stays in place rather than shifting down, so the int can be negative: 0xFF000000
    /// gives -16777216.
    /// </summary>
    public static int TopByte(this uint value)
    {
        return (int)(value & 0xFF000000u);
    }

    public static int UpperMiddleByte(this uint value)
    {
        return (int)(value & 0x00FF0000u);
    }

    public static int LowerMiddleByte(this uint value)
    {
        return (int)(value & 0x0000FF00u);
    }

    public static int LowByteValue(this uint value)
    {
        return (int)(value & 0x000000FFu);
    }
}
