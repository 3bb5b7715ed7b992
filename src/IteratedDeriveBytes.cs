/*
 * Derives key bytes from a password and salt in the PBKDF2 manner over HmacSigner. GetBytes
 * numbers blocks from 1, has ComputeBlock fill each hash-sized block, and trims the excess. The
 * constructor copies its inputs, and block is a scratch buffer that all calls reuse.
 */
using System;
using System.Security.Cryptography;

internal sealed partial class IteratedDeriveBytes : DeriveBytes
{
    private byte[] password;
    private byte[] salt;
    private int iterations;
    private readonly byte[] block;
    private readonly HmacSigner signer = new HmacSigner();

    public IteratedDeriveBytes(byte[] password, byte[] salt, int iterations)
    {
        if (password == null)
        {
            throw new ArgumentNullException(StringTable.Lookup(1354045027));
        }
        if (salt == null)
        {
            throw new ArgumentNullException(StringTable.Lookup(1354045014));
        }
        if (iterations < 1)
        {
            throw new ArgumentException(StringTable.Lookup(1354045001));
        }
        this.password = (byte[])password.Clone();
        this.salt = (byte[])salt.Clone();
        this.iterations = iterations;
        block = new byte[signer.HashSize()];
    }

    public override byte[] GetBytes(int cb)
    {
        int blockSize = signer.HashSize();
        // Rounds up: with a 32-byte hash, asking for 20 bytes gives one block and 40 bytes gives
        // two, trimmed afterwards to 40.
        int blockCount = (cb + blockSize - 1) / blockSize;
        // The counter is new on each call, so every GetBytes call starts again from block 1 and
        // returns the same leading bytes.
        byte[] counter = new byte[4];
        byte[] result = new byte[blockCount * blockSize];
        int offset = 0;
        // The key is set once per call, and each block then begins by hashing the salt.
        signer.SetKey(password);
        for (int blockIndex = 1; blockIndex <= blockCount; blockIndex++)
        {
            // Increments the 4-byte big-endian counter before each block, so the first block uses
            // 00 00 00 01, and a byte that wraps to 0 carries into the next higher byte.
            int index = 3;
            while (++counter[index] == 0)
            {
                index--;
            }
            ComputeBlock(salt, iterations, counter, result, offset);
            offset += blockSize;
        }
        if (cb < result.Length)
        {
            byte[] trimmed = new byte[cb];
            Buffer.BlockCopy(result, 0, trimmed, 0, cb);
            result = trimmed;
        }
        return result;
    }

    /// <summary>
    /// One block of PBKDF2: the keyed hash of the salt and the block counter, then iterations - 1
    /// times the hash of the previous hash, all of them XORed into the output.
    /// </summary>
    private void ComputeBlock(byte[] salt, int iterations, byte[] counter, byte[] output, int offset)
    {
        signer.Update(salt, 0, salt.Length);
        signer.Update(counter, 0, counter.Length);
        signer.ComputeHash(block, 0);
        Buffer.BlockCopy(block, 0, output, offset, block.Length);
        for (int i = 1; i < iterations; i++)
        {
            signer.Update(block, 0, block.Length);
            signer.ComputeHash(block, 0);
            for (int j = 0; j < block.Length; j++)
            {
                output[offset + j] ^= block[j];
            }
        }
    }

    public override void Reset()
    {
        throw new NotSupportedException();
    }
}
