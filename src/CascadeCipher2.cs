/*
 * Chains several block ciphers into one symmetric algorithm. The constructor orders the members by
 * block size and adds up their key sizes, and CreateEncryptor or CreateDecryptor check the key and
 * IV and pass them to a CascadeTransform. On first use that transform splits the key among the
 * members. It then runs each member in cipher feedback over the data in place, in ascending
 * block-size order to encrypt and in reverse to decrypt. Output is as long as input, so no padding
 * is used, and every TransformBlock call restarts the feedback from the IV.
 */
using System;
using System.Security.Cryptography;

internal sealed partial class CascadeCipher2 : SymmetricAlgorithm
{
    /// <summary>
    /// Members sorted by ascending block size; this order fixes both the key layout and the
    /// encryption order.
    /// </summary>
    private readonly SymmetricAlgorithm[] algorithms;
    private readonly int firstBlockSize;
    public CascadeCipher2(params SymmetricAlgorithm[] ciphers)
    {
        // The copy leaves the caller's array order alone, but it is shallow, so the mode and
        // padding set below change the caller's cipher objects.
        ciphers = (SymmetricAlgorithm[])ciphers.Clone();
        // Ascending by BlockSize, so block sizes 128 and 64 become 64, 128: the first member has
        // the smallest block and the last the largest.
        Array.Sort<SymmetricAlgorithm>(ciphers, (SymmetricAlgorithm obj, SymmetricAlgorithm obj1) => obj.BlockSize.CompareTo(obj1.BlockSize));
        this.algorithms = ciphers;
        int keySize = 0;
        SymmetricAlgorithm[] cipherList = ciphers;
        for (int num = 0; num < cipherList.Length; num++)
        {
            SymmetricAlgorithm cipher = cipherList[num];
            // The cascade key is the member keys end to end, e.g. 128 + 256 = 384 bits, a 48-byte
            // key.
            keySize = keySize + cipher.KeySize;
            // Members serve only as raw block functions, since CascadeTransform does the chaining
            // itself.
            cipher.Mode = CipherMode.ECB;
            cipher.Padding = PaddingMode.None;
        }
        // The largest member block size becomes the cascade's only legal block size.
        this.BlockSizeValue = ciphers[ciphers.Length - 1].BlockSize;
        this.LegalBlockSizesValue = new KeySizes[] { new KeySizes(this.BlockSizeValue, this.BlockSizeValue, 0) };
        this.KeySizeValue = keySize;
        this.LegalKeySizesValue = new KeySizes[] { new KeySizes(keySize, keySize, 0) };
        // The IV is checked against the smallest block size, e.g. 8 bytes for members with 64- and
        // 128-bit blocks.
        this.firstBlockSize = ciphers[0].BlockSize;
        this.Mode = CipherMode.ECB;
        this.Padding = PaddingMode.None;
    }
    public int GetFirstBlockSize()
    {
        return this.firstBlockSize;
    }
    public override byte[] IV
    {
        get
        {
            // Reading before any IV is set reaches GenerateIV in the base getter, which throws
            // here.
            return base.IV;
        }
        set
        {
            // Stored as a copy, so later changes to the caller's array don't reach the IV.
            this.IVValue = (byte[])value.Clone();
        }
    }
    public override ICryptoTransform CreateDecryptor(byte[] key, byte[] iv)
    {
        return this.CreateTransform(key, iv, false);
    }
    public override ICryptoTransform CreateEncryptor(byte[] key, byte[] iv)
    {
        return this.CreateTransform(key, iv, true);
    }
    private ICryptoTransform CreateTransform(byte[] key, byte[] iv, bool encrypt)
    {
        // The key must match the summed member key size exactly: for 384 bits only a 48-byte key
        // passes.
        if (key.Length * 8 != this.KeySize)
        {
            throw new ArgumentException(StringTable.Lookup(1354047255), StringTable.Lookup(1354046719));
        }
        // The IV is sized to the smallest block; Feedback zero-extends it for wider members.
        if (iv.Length * 8 != this.GetFirstBlockSize())
        {
            throw new ArgumentException(StringTable.Lookup(1354046706), StringTable.Lookup(1354046681));
        }
        return new CascadeCipher2.CascadeTransform(this.algorithms, key, iv, encrypt);
    }
    public override void GenerateIV()
    {
        // Keys and IVs must come from the caller; none is generated.
        throw new NotSupportedException();
    }
    public override void GenerateKey()
    {
        throw new NotSupportedException();
    }
    private sealed partial class CascadeTransform : ICryptoTransform, IDisposable
    {
        private readonly byte[] key;
        private readonly byte[] iv;
        private readonly SymmetricAlgorithm[] algorithms;
        /// <summary>
        /// Null until the first transform and again after Dispose; EnsureTransforms rebuilds it on
        /// demand.
        /// </summary>
        private ICryptoTransform[] transforms;
        private readonly bool encrypt;
        private readonly int blockSizeBytes;
        public CascadeTransform(SymmetricAlgorithm[] algorithms, byte[] key, byte[] iv, bool encrypt)
        {
            this.key = key;
            this.iv = iv;
            this.algorithms = algorithms;
            this.encrypt = encrypt;
            // The reported block size is the largest member's, though any byte count is accepted.
            this.blockSizeBytes = algorithms[algorithms.Length - 1].BlockSize / 8;
        }
        public int InputBlockSize
        {
            get
            {
                return this.blockSizeBytes;
            }
        }
        public int OutputBlockSize
        {
            get
            {
                return this.blockSizeBytes;
            }
        }
        public bool CanTransformMultipleBlocks
        {
            get
            {
                return true;
            }
        }
        public bool CanReuseTransform
        {
            get
            {
                return true;
            }
        }
        public void Dispose()
        {
            // After disposal the transform stays usable, because the next TransformBlock creates
            // fresh member transforms.
            if (this.transforms != null)
            {
                ICryptoTransform[] cryptoTransformArray = this.transforms;
                for (int num = 0; num < cryptoTransformArray.Length; num++)
                {
                    ICryptoTransform cryptoTransform = cryptoTransformArray[num];
                    if (cryptoTransform != null)
                    {
                        cryptoTransform.Dispose();
                    }
                }
                this.transforms = null;
            }
        }
        public byte[] TransformFinalBlock(byte[] inputBuffer, int inputOffset, int inputCount)
        {
            // The result has exactly inputCount bytes since feedback needs no padding; a count of
            // zero gives an empty array.
            byte[] numArray = new byte[inputCount];
            this.TransformBlock(inputBuffer, inputOffset, inputCount, numArray, 0);
            return numArray;
        }
        public int TransformBlock(byte[] inputBuffer, int inputOffset, int inputCount, byte[] outputBuffer, int outputOffset)
        {
            // The ciphers then work only on the output bytes.
            Buffer.BlockCopy(inputBuffer, inputOffset, outputBuffer, outputOffset, inputCount);
            this.EnsureTransforms();
            if (this.encrypt)
            {
                this.EncryptInPlace(outputBuffer, outputOffset, inputCount);
            }
            else
            {
                this.DecryptInPlace(outputBuffer, outputOffset, inputCount);
            }
            // The full count is reported as written; a short last block is handled like any other.
            return inputCount;
        }

        /// <summary>
        /// Sets up each member's raw block function once, on its own slice of the key: the members
        /// in order, each taking KeySize / 8 bytes.
        /// </summary>
        private void EnsureTransforms()
        {
            if (this.transforms != null)
            {
                return;
            }
            ICryptoTransform[] created = new ICryptoTransform[this.algorithms.Length];
            int keyOffset = 0;
            for (int num = 0; num < this.algorithms.Length; num++)
            {
                SymmetricAlgorithm cipher = this.algorithms[num];
                // Slices follow the sorted member order: with member keys of 16 and 32 bytes,
                // bytes 0-15 go to the first and 16-47 to the second.
                byte[] part = new byte[cipher.KeySize / 8];
                Buffer.BlockCopy(this.key, keyOffset, part, 0, part.Length);
                keyOffset += part.Length;
                // An encryptor even for decryption, because cipher feedback only runs the forward
                // block function; ECB ignores the zero IV.
                created[num] = cipher.CreateEncryptor(part, new byte[cipher.BlockSize / 8]);
            }
            this.transforms = created;
        }

        /// <summary>
        /// Encrypts in place: each member in turn runs cipher feedback over the data, starting from
        /// the IV (zero-extended to its block), so any length comes out as long as it went in.
        /// </summary>
        private void EncryptInPlace(byte[] buffer, int offset, int count)
        {
            for (int num = 0; num < this.transforms.Length; num++)
            {
                this.Feedback(this.transforms[num], buffer, offset, count, true);
            }
        }

        /// <summary>
        /// Decrypts in place: the members in reverse order, each undoing its cipher feedback.
        /// </summary>
        private void DecryptInPlace(byte[] buffer, int offset, int count)
        {
            for (int num = this.transforms.Length - 1; num >= 0; num--)
            {
                this.Feedback(this.transforms[num], buffer, offset, count, false);
            }
        }

        private void Feedback(ICryptoTransform block, byte[] buffer, int offset, int count, bool encrypt)
        {
            // Each member chains over its own block size, so members with different blocks split
            // the same data into different chunks.
            int size = block.InputBlockSize;
            byte[] register = new byte[size];
            byte[] stream = new byte[size];
            // Register bytes past the IV stay zero: an 8-byte IV in a 16-byte register fills bytes
            // 0-7.
            Buffer.BlockCopy(this.iv, 0, register, 0, Math.Min(this.iv.Length, size));
            for (int position = 0; position < count; position += size)
            {
                // The stream block is the encrypted register, XORed onto the data below.
                block.TransformBlock(register, 0, size, stream, 0);
                // Only the last chunk can be short: count 20 with size 16 gives chunks of 16 and
                // 4, and only 4 stream bytes are used.
                int length = Math.Min(size, count - position);
                // The next register is the ciphertext: the output when encrypting, the input when
                // decrypting.
                if (!encrypt)
                {
                    // Taken before the XOR overwrites the ciphertext in the buffer.
                    Buffer.BlockCopy(buffer, offset + position, register, 0, length);
                }
                for (int i = 0; i < length; i++)
                {
                    buffer[offset + position + i] ^= stream[i];
                }
                if (encrypt)
                {
                    // Taken after the XOR, once the buffer holds ciphertext; a short last chunk
                    // only partly refills a register that is no longer used.
                    Buffer.BlockCopy(buffer, offset + position, register, 0, length);
                }
            }
        }
    }
}
