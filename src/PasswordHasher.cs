/*
 * Hashes and checks passwords with scrypt. The result is one string joined by '$': a fixed prefix,
 * the cost parameters packed as hex, the Base64 salt and the Base64 32-byte key. HashPassword uses
 * a fresh salt and the instance's parameters, while VerifyPassword takes parameters and salt from
 * the stored string, so hashes made with other settings still verify. Both paths go through
 * EncodeHash and ComputeScrypt: PBKDF2-HMAC-SHA256 expands the input into blocks, SMix mixes each
 * block with BlockMix and Salsa20/8, and a final PBKDF2 pass condenses the result.
 */
using System;
using System.Security.Cryptography;
using System.Text;

internal sealed partial class PasswordHasher
{
    private static readonly RandomNumberGenerator DefaultRandom = new RNGCryptoServiceProvider();

    private readonly int iterationCount;
    private readonly int blockSize;
    private readonly int parallelCount;
    private readonly RandomNumberGenerator randomNumberGenerator;

    /// <summary>
    /// Block size and parallel count must be at least 1. iterationCount is the base-2 exponent of
    /// the scrypt cost N and is not range-checked here.
    /// </summary>
    public PasswordHasher(int iterationCount, int blockSize, int parallelCount, RandomNumberGenerator randomNumberGenerator)
    {
        if (blockSize < 1)
        {
            throw new ArgumentOutOfRangeException(nameof(blockSize), "Block size should be greater than zero");
        }

        if (parallelCount < 1)
        {
            throw new ArgumentOutOfRangeException(nameof(parallelCount), "Parallel count should be greater than zero");
        }

        this.iterationCount = iterationCount;
        this.blockSize = blockSize;
        this.parallelCount = parallelCount;
        this.randomNumberGenerator = randomNumberGenerator;
    }

    public bool VerifyPassword(string password, string hashedPassword)
    {
        if (string.IsNullOrEmpty(password))
        {
            throw new ArgumentNullException(nameof(password));
        }

        if (string.IsNullOrEmpty(hashedPassword))
        {
            throw new ArgumentNullException(nameof(hashedPassword));
        }

        ParseHash(hashedPassword, out var iterationCount, out var blockSize, out var parallelCount, out var bytSalt);

        // Rebuilds the full string with the stored salt and parameters and compares the two
        // strings ordinally. Any difference, such as hex letter case or Base64 form, gives false.
        return EncodeHash(password, bytSalt, iterationCount, blockSize, parallelCount) == hashedPassword;
    }

    public string HashPassword(string password)
    {
        if (string.IsNullOrEmpty(password))
        {
            throw new ArgumentNullException(nameof(password));
        }

        // 32 random bytes from the supplied generator become the salt, so hashing the same
        // password twice gives different strings.
        var rnd = new byte[32];

        randomNumberGenerator.GetBytes(rnd);

        var hashedPassword = EncodeHash(password, rnd, iterationCount, blockSize, parallelCount);

        return hashedPassword;
    }

    private static string EncodeHash(string password, byte[] salt, int iterationCount, int blockSize, int parallelCount)
    {
        // iterationCount is an exponent: 14 gives N = 16384.
        var iterations = (long)Math.Pow(2, iterationCount);
        var blockSz = blockSize;
        var parallelCnt = parallelCount;
        var bytHashindByte = ComputeScrypt(Encoding.UTF8.GetBytes(password), salt, iterations, blockSz, parallelCnt);
        // Packs the three parameters into one hex number. For example, iterationCount 14,
        // blockSize 8 and parallelCount 1 give 0xE0000 | 0x800 | 1, written "e0801". blockSize and
        // parallelCount must fit in 8 bits for ParseHash to read them back.
        var strHd = Convert.ToString((iterationCount << 16) | (blockSize << 8) | parallelCount, 16);
        var sb = new StringBuilder("$hbdc$");

        sb.Append(strHd).Append('$');
        sb.Append(Convert.ToBase64String(salt)).Append('$');
        sb.Append(Convert.ToBase64String(bytHashindByte));

        return sb.ToString();
    }

    private static void ParseHash(string inputString, out int iterationCount, out int blockSize, out int parallelCount, out byte[] salt)
    {
        var arrayStrings = inputString.Split('$');

        if (arrayStrings.Length != 5 || arrayStrings[1] != "hbdc")
        {
            throw new ArgumentException("Incorrect string input value", nameof(inputString));
        }

        var strParameters = Convert.ToInt64(arrayStrings[2], 16);

        // Reverses the packing done in EncodeHash: "e0801" gives iterationCount 14, blockSize 8
        // and parallelCount 1.
        iterationCount = ushort.MaxValue & (int)(strParameters >> 16);
        blockSize = (byte)((int)(strParameters >> 8) & byte.MaxValue);
        parallelCount = (int)(strParameters & byte.MaxValue);
        salt = Convert.FromBase64String(arrayStrings[3]);
    }

    /// <summary>
    /// Copies count bytes in 8-byte steps, then at most one 4-, one 2- and one 1-byte step for the
    /// remainder. For example, 13 bytes take one long, one int and one byte.
    /// </summary>
    private static unsafe void BulkCopy(void* d, void* s, int count)
    {
        while (count >= 8)
        {
            *(long*)d = *(long*)s;
            count -= 8;
            d = (long*)d + 1;
            s = (long*)s + 1;
        }
        if (count >= 4)
        {
            *(int*)d = *(int*)s;
            count -= 4;
            d = (int*)d + 1;
            s = (int*)s + 1;
        }
        if (count >= 2)
        {
            *(short*)d = *(short*)s;
            count -= 2;
            d = (short*)d + 1;
            s = (short*)s + 1;
        }
        if (count >= 1)
        {
            *(byte*)d = *(byte*)s;
        }
    }

    /// <summary>
    /// Uses the same stepping as BulkCopy, but XORs each source chunk into the destination in
    /// place.
    /// </summary>
    private static unsafe void BulkXor(void* d, void* s, int count)
    {
        while (count >= 8)
        {
            *(long*)d = *(long*)d ^ *(long*)s;
            count -= 8;
            d = (long*)d + 1;
            s = (long*)s + 1;
        }
        if (count >= 4)
        {
            *(int*)d = *(int*)d ^ *(int*)s;
            count -= 4;
            d = (int*)d + 1;
            s = (int*)s + 1;
        }
        if (count >= 2)
        {
            *(short*)d = (short)(*(short*)d ^ *(short*)s);
            count -= 2;
            d = (short*)d + 1;
            s = (short*)s + 1;
        }
        if (count >= 1)
        {
            *(byte*)d = (byte)(*(byte*)d ^ *(byte*)s);
        }
    }

    /// <summary>
    /// Writes little-endian, lowest byte first; Decode32 reverses it.
    /// </summary>
    private static unsafe void Encode32(byte* blk, uint x)
    {
        *blk = (byte)x;
        blk[1] = (byte)(x >> 8);
        blk[2] = (byte)(x >> 16);
        blk[3] = (byte)(x >> 24);
    }

    private static unsafe uint Decode32(byte* blk)
    {
        return *blk + ((uint)blk[1] << 8) + ((uint)blk[2] << 16) + ((uint)blk[3] << 24);
    }

    /// <summary>
    /// Runs the Salsa20/8 core in place on 16 words. Each loop pass is one column round and one row
    /// round, so four passes make eight rounds, and the input words are then added back.
    /// </summary>
    private static unsafe void Salsa208(uint* B)
    {
        uint x00 = B[0], x01 = B[1], x02 = B[2], x03 = B[3], x04 = B[4], x05 = B[5], x06 = B[6], x07 = B[7];
        uint x08 = B[8], x09 = B[9], x10 = B[10], x11 = B[11], x12 = B[12], x13 = B[13], x14 = B[14], x15 = B[15];

        for (var i = 0; i < 8; i += 2)
        {
            x04 ^= RotateLeft(x00 + x12, 7); x08 ^= RotateLeft(x04 + x00, 9);
            x12 ^= RotateLeft(x08 + x04, 13); x00 ^= RotateLeft(x12 + x08, 18);

            x09 ^= RotateLeft(x05 + x01, 7); x13 ^= RotateLeft(x09 + x05, 9);
            x01 ^= RotateLeft(x13 + x09, 13); x05 ^= RotateLeft(x01 + x13, 18);

            x14 ^= RotateLeft(x10 + x06, 7); x02 ^= RotateLeft(x14 + x10, 9);
            x06 ^= RotateLeft(x02 + x14, 13); x10 ^= RotateLeft(x06 + x02, 18);

            x03 ^= RotateLeft(x15 + x11, 7); x07 ^= RotateLeft(x03 + x15, 9);
            x11 ^= RotateLeft(x07 + x03, 13); x15 ^= RotateLeft(x11 + x07, 18);

            x01 ^= RotateLeft(x00 + x03, 7); x02 ^= RotateLeft(x01 + x00, 9);
            x03 ^= RotateLeft(x02 + x01, 13); x00 ^= RotateLeft(x03 + x02, 18);

            x06 ^= RotateLeft(x05 + x04, 7); x07 ^= RotateLeft(x06 + x05, 9);
            x04 ^= RotateLeft(x07 + x06, 13); x05 ^= RotateLeft(x04 + x07, 18);

            x11 ^= RotateLeft(x10 + x09, 7); x08 ^= RotateLeft(x11 + x10, 9);
            x09 ^= RotateLeft(x08 + x11, 13); x10 ^= RotateLeft(x09 + x08, 18);

            x12 ^= RotateLeft(x15 + x14, 7); x13 ^= RotateLeft(x12 + x15, 9);
            x14 ^= RotateLeft(x13 + x12, 13); x15 ^= RotateLeft(x14 + x13, 18);
        }
        B[0] += x00;
        B[1] += x01;
        B[2] += x02;
        B[3] += x03;
        B[4] += x04;
        B[5] += x05;
        B[6] += x06;
        B[7] += x07;
        B[8] += x08;
        B[9] += x09;
        B[10] += x10;
        B[11] += x11;
        B[12] += x12;
        B[13] += x13;
        B[14] += x14;
        B[15] += x15;
    }

    /// <summary>
    /// Callers pass only shifts of 7, 9, 13 and 18, so both shift amounts stay within 1 to 31.
    /// </summary>
    private static uint RotateLeft(uint x, int y)
    {
        return ((x << y) | (x >> (32 - y)));
    }

    /// <summary>
    /// B holds 2r 64-byte sub-blocks. X starts as the last one, and each sub-block in turn is XORed
    /// in and hashed with Salsa208. Results from even sub-blocks fill the first half of Y and odd
    /// ones the second half: with r = 2, sub-blocks 0, 1, 2, 3 land at Y positions 0, 2, 1, 3.
    /// </summary>
    private static unsafe void BlockMix(uint* B, uint* Y, uint* X, int r)
    {
        BulkCopy(X, &B[(2 * r - 1) * 16], 64);

        for (var i = 0; i < 2 * r; i += 2)
        {
            BulkXor(X, &B[i * 16], 64);
            Salsa208(X);
            BulkCopy(&Y[i * 8], X, 64);

            BulkXor(X, &B[i * 16 + 16], 64);
            Salsa208(X);
            BulkCopy(&Y[i * 8 + r * 16], X, 64);
        }
    }

    /// <summary>
    /// Reads the first two words of the last 64-byte sub-block as a little-endian 64-bit number.
    /// SMix masks it with N - 1, which gives an index from 0 to N - 1 because N is a power of two.
    /// </summary>
    private static unsafe long Integerify(uint* B, int r)
    {
        var x = &B[(2 * r - 1) * 16];

        return (((long)x[1]) << 32) + x[0];
    }

    private static unsafe void SMix(byte* B, int r, long N, uint* V, uint* XY)
    {
        // X and Y are 32r-word slices of XY, and Z is the 16-word scratch area BlockMix needs.
        var X = XY;
        var Y = &XY[32 * r];
        var Z = &XY[64 * r];

        for (var k = 0; k < 32 * r; k++)
        {
            X[k] = Decode32(&B[4 * k]);
        }

        // Stores N successive states in V, two per pass. X and Y swap roles as source and target,
        // so no copy back is needed and the newest state ends in X.
        for (long j = 0; j < N; j += 2)
        {
            BulkCopy(&V[j * (32 * r)], X, 128 * r);
            BlockMix(X, Y, Z, r);

            BulkCopy(&V[(j + 1) * (32 * r)], Y, 128 * r);
            BlockMix(Y, X, Z, r);
        }

        long k1 = 0;

        // Performs N more mixes. Each first XORs in the V entry chosen by the current state, so
        // the lookups depend on the data.
        for (long k2 = 0; k2 < N; k2 += 2)
        {
            k1 = Integerify(X, r) & (N - 1);
            BulkXor(X, &V[k1 * (32 * r)], 128 * r);
            BlockMix(X, Y, Z, r);
            k1 = Integerify(Y, r) & (N - 1);
            BulkXor(Y, &V[k1 * (32 * r)], 128 * r);
            BlockMix(Y, X, Z, r);
        }
        // Writes the mixed state back over the caller's block in place.
        for (var k2 = 0; k2 < (32 * r); k2++)
        {
            Encode32(&B[4 * k2], X[k2]);
        }
    }

    /// <summary>
    /// scrypt: p blocks of 128r bytes drawn from the password and salt by PBKDF2, each mixed by SMix
    /// with N entries, then 32 bytes drawn by PBKDF2 from the password with the mixed blocks as salt.
    /// </summary>
    private static unsafe byte[] ComputeScrypt(byte[] password, byte[] salt, long N, int r, int p)
    {
        var blocks = new byte[128 * r * p];
        var xy = new uint[64 * r + 16];
        // V takes 128rN bytes; for example, N = 16384 and r = 8 need 16 MiB.
        var v = new uint[32 * r * N];
        var hash = new byte[32];

        // The HMAC is keyed with the password once and reused for both PBKDF2 passes, each run
        // with a single iteration.
        using (var hmac = new HMACSHA256(password))
        {
            Pbkdf2(hmac, password, salt, salt.Length, 1, blocks, blocks.Length);

            fixed (byte* B = blocks)
            fixed (uint* V = v)
            fixed (uint* XY = xy)
            {
                for (var i = 0; i < p; i++)
                {
                    SMix(&B[i * 128 * r], r, N, V, XY);
                }
            }

            Pbkdf2(hmac, password, blocks, blocks.Length, 1, hash, hash.Length);
        }

        return hash;
    }

    /// <summary>
    /// Output block i is HMAC(salt plus i as 4 big-endian bytes), XORed with iterationCount - 1
    /// chained HMACs, and the last block is cut to fit. For example, bt = 40 needs 2 blocks and
    /// takes 8 bytes from the second.
    /// </summary>
    private static void Pbkdf2(HMACSHA256 hmac, byte[] P, byte[] S, int saltLength, long iterationCount, byte[] hashedBytesSalt, int bt)
    {
        if (bt > (Math.Pow(2, 32) - 1) * 32)
        {
            throw new ArgumentException("Requested bytes count is too big");
        }

        var value = new byte[32];
        var temp = new byte[32];
        var saltAppended = new byte[saltLength + 4];
        var cBlockIndex = (int)Math.Ceiling((double)bt / 32);
        var offset = bt - (cBlockIndex - 1) * 32;

        Buffer.BlockCopy(S, 0, saltAppended, 0, saltLength);

        for (var i = 1; i <= cBlockIndex; i++)
        {
            saltAppended[saltLength] = (byte)(i >> 24);
            saltAppended[saltLength + 1] = (byte)(i >> 16);
            saltAppended[saltLength + 2] = (byte)(i >> 8);
            saltAppended[saltLength + 3] = (byte)i;

            hmac.Initialize();
            hmac.TransformFinalBlock(saltAppended, 0, saltAppended.Length);
            Buffer.BlockCopy(hmac.Hash, 0, value, 0, value.Length);

            Buffer.BlockCopy(value, 0, temp, 0, 32);

            for (long c = 1; c < iterationCount; c++)
            {
                hmac.TransformFinalBlock(value, 0, value.Length);
                Buffer.BlockCopy(hmac.Hash, 0, value, 0, value.Length);

                for (var n = 0; n < 32; n++)
                {
                    temp[n] ^= value[n];
                }
            }

            Buffer.BlockCopy(temp, 0, hashedBytesSalt, (i - 1) * 32, i == cBlockIndex ? offset : 32);
        }
    }
}
