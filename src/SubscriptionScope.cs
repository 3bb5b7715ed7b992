using System;

/// <summary>
/// The RSA block engine over a key pair: each block, read as a big-endian number, is raised to the
/// key's exponent modulo its modulus. A public key goes through Windows CNG (NativeHash) where the
/// system has it, else through BigNumber; with nativeOnly set, a system without it is unsupported.
/// </summary>
internal sealed class SubscriptionScope : ICipher, IDisposable
{
    private readonly FlaggedPair key;

    private readonly bool nativeOnly;

    private readonly int inputSize;

    private readonly int outputSize;

    private NativeHash native;

    public SubscriptionScope(bool forEncryption, FlaggedPair key, bool nativeOnly)
    {
        this.key = key;
        this.nativeOnly = nativeOnly;
        // Encryption takes one byte less than the modulus, so its input stays below it;
        // decryption swaps the two sizes.
        int bits = key.GetFirst().GetBitLength();
        this.inputSize = forEncryption ? (bits - 1) / 8 : (bits + 7) / 8;
        this.outputSize = forEncryption ? (bits + 7) / 8 : (bits - 1) / 8;
        if (!key.IsPrivate())
        {
            this.native = NativeHash.Create(forEncryption, key);
        }
    }

    public bool IsUnsupported()
    {
        return this.nativeOnly && this.native == null;
    }

    /// <summary>
    /// One input block, as a buffer for it must hold.
    /// </summary>
    public int GetBufferSize()
    {
        return this.inputSize;
    }

    public int KeySize()
    {
        return this.inputSize;
    }

    public int IvSize()
    {
        return this.outputSize;
    }

    /// <summary>
    /// Length must not exceed KeySize(). The result is computed over the modulus' full byte length,
    /// and its last IvSize() bytes are returned.
    /// </summary>
    public int Encrypt(byte[] input, int inputOffset, int length, byte[] output, int outputOffset)
    {
        if (this.native != null)
        {
            return this.native.Encrypt(input, inputOffset, length, output, outputOffset);
        }
        byte[] block = new byte[length];
        Buffer.BlockCopy(input, inputOffset, block, 0, length);
        BigNumber result = new BigNumber(1, block).ModPow(this.key.GetSecond(), this.key.GetFirst());
        byte[] full = new byte[this.key.GetFirst().GetByteCount()];
        int count = result.GetByteCount();
        result.WriteTo(full, full.Length - count);
        Buffer.BlockCopy(full, full.Length - this.outputSize, output, outputOffset, this.outputSize);
        return this.outputSize;
    }

    public void Dispose()
    {
        if (this.native != null)
        {
            this.native.Dispose();
            this.native = null;
        }
    }
}
