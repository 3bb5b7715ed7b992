/*
 * Wraps a key imported into a Windows CNG storage provider and transforms blocks with it through
 * NCryptEncrypt. Create is the entry point: it checks the platform, runs the constructor, and
 * turns any failure into null while clearing a static flag, so every later call returns null at
 * once. The constructor derives the block, key and IV sizes from the bit length of the key pair's
 * first element, opens the provider and imports a blob built by BuildBlob. Encrypt reuses lazily
 * allocated buffers; Dispose releases both native handles.
 */
using System;

internal sealed partial class NativeHash : global::ICipher, IDisposable {
    /// <summary>
    /// Provider handle from NCryptOpenStorageProvider; Dispose sets it to null.
    /// </summary>
    protected NCryptNative.NCryptProviderHandle AlgorithmHandle;

    /// <summary>
    /// Handle of the imported key; Encrypt passes it to NCryptEncrypt.
    /// </summary>
    protected NCryptNative.NCryptKeyHandle HashHandle;

    /// <summary>
    /// The first element's bit length rounded up to whole bytes; it sizes both work buffers and the
    /// encrypt output.
    /// </summary>
    protected int BlockSize;

    private int keySize;

    private int ivSize;

    private byte[] inputBuffer;

    private byte[] outputBuffer;

    /// <summary>
    /// Set once EnsureBuffers has allocated both arrays, so allocation happens only on the first
    /// Encrypt.
    /// </summary>
    private bool buffersReady;

    protected NativeHash(bool forEncryption, FlaggedPair key) {
        if (key == null) {
            throw new ArgumentNullException(StringTable.Lookup(1354045406));
        }

        // Example with a 2048-bit first element: BlockSize is 256; for encryption KeySize is 255
        // and IvSize 256, otherwise KeySize is 256 and IvSize 255.
        int num = key.GetFirst().GetBitLength();
        this.BlockSize = ComputeBlockSize(num);
        this.SetKeySize(ComputeKeySize(num, forEncryption));
        this.SetIvSize(ComputeIvSize(num, forEncryption));
        NCryptNative.ThrowIfFailed(NCryptNative.NCryptOpenStorageProvider(out this.AlgorithmHandle, StringTable.Lookup(1354046668), 0u));
        string blobType;
        byte[] blob = this.BuildKeyBlob(key, out blobType);
        // The provider must be open before the import, and the imported handle lands in
        // HashHandle; Create catches any exception thrown here.
        NCryptNative.ThrowIfFailed(NCryptNative.NCryptImportKey(this.AlgorithmHandle, global::System.IntPtr.Zero, blobType, global::System.IntPtr.Zero, out this.HashHandle, blob, blob.Length, 64u));
    }

    /// <summary>
    /// Shared by all instances and only ever set to false, so once a check fails every later Create
    /// skips all work.
    /// </summary>
    private static bool isSupported = true;

    public static NativeHash Create(bool forEncryption, FlaggedPair key) {
        if (!global::NativeHash.isSupported) {
            return null;
        }

        // A failed platform check is remembered the same way as a failed construction.
        if (!WindowsVersionCheck.HasSessionIsolation()) {
            global::NativeHash.isSupported = false;
            return null;
        }

        NativeHash cipher = null;
        try {
            NativeHash created = new NativeHash(forEncryption, key);
            cipher = created;
        }
        catch {
            if (cipher != null) {
                cipher.Dispose();
            }

            global::NativeHash.isSupported = false;
            return null;
        }

        return cipher;
    }

    public int KeySize() {
        return this.keySize;
    }

    private void SetKeySize(int value) {
        this.keySize = value;
    }

    public int IvSize() {
        return this.ivSize;
    }

    private void SetIvSize(int value) {
        this.ivSize = value;
    }

    /// <summary>
    /// The two sizes mirror each other: (bits - 1) / 8 rounds down one bit short, (bits + 7) / 8
    /// rounds up, and forEncryption decides which result goes where; 1024 bits give 127 and 128.
    /// </summary>
    private static int ComputeKeySize(int bitLength, bool forEncryption) {
        if (forEncryption) {
            return (bitLength - 1) / 8;
        }

        return (bitLength + 7) / 8;
    }

    private static int ComputeIvSize(int bitLength, bool forEncryption) {
        if (forEncryption) {
            return (bitLength + 7) / 8;
        }

        return (bitLength - 1) / 8;
    }

    private static int ComputeBlockSize(int bitLength) {
        return (bitLength + 7) / 8;
    }

    private void EnsureBuffers() {
        if (!this.buffersReady) {
            this.inputBuffer = new byte[this.BlockSize];
            this.outputBuffer = new byte[this.BlockSize];
            this.buffersReady = true;
        }
    }

    public int Encrypt(byte[] input, int inputOffset, int length, byte[] output, int outputOffset) {
        this.EnsureBuffers();
        byte[] array = this.inputBuffer;
        // Right-aligns the input in the block: the first num bytes are zeroed and the input copied
        // after them, so the clear plus the copy rewrite every byte. Example: BlockSize 256 and
        // length 200 give num 56. A length above BlockSize makes num negative, and BlockCopy then
        // throws.
        int num = array.Length - length;
        if (num > 0) {
            global::System.Array.Clear(array, 0, num);
        }

        global::System.Buffer.BlockCopy(input, inputOffset, array, num, length);
        NCryptNative.ThrowIfFailed(NCryptNative.NCryptEncrypt(this.HashHandle, array, array.Length, global::System.IntPtr.Zero, this.outputBuffer, this.BlockSize, out var resultLength, 1));
        int num2 = this.IvSize();
        // Keeps only the last IvSize bytes of the result: resultLength 256 with IvSize 255 copies
        // bytes 1 to 255 and returns 255, so output needs that much room from outputOffset.
        int num3 = resultLength - num2;
        global::System.Buffer.BlockCopy(this.outputBuffer, num3, output, outputOffset, num2);
        return num2;
    }

    protected byte[] BuildKeyBlob(FlaggedPair key, out string blobType) {
        blobType = StringTable.Lookup(1354046626);
        return global::NativeHash.BuildBlob(key);
    }

    protected static byte[] BuildBlob(FlaggedPair key) {
        int num = global::System.Runtime.InteropServices.Marshal.SizeOf(typeof(NCryptNative.KeyBlobHeader));
        // The blob is the header, then the second element's bytes, then the first element's; the
        // header's length fields describe those same two parts, so the write order below must
        // match them.
        byte[] blob = new byte[num + key.GetSecond().GetByteCount() + key.GetFirst().GetByteCount()];
        NCryptNative.KeyBlobHeader header = default(NCryptNative.KeyBlobHeader);
        header.Magic = 826364754u;
        int num2 = key.GetFirst().GetBitLength();
        header.Version = num2;
        header.KeyLength = key.GetSecond().GetByteCount();
        header.ModulusLength = key.GetFirst().GetByteCount();
        WriteHeader(header, blob, 0);
        int num3 = num;
        // Each WriteTo return value advances the offset: with header size H, a 3-byte second
        // element and a 256-byte first element, the second lands at H and the first at H + 3, for
        // H + 259 bytes in all.
        num3 += key.GetSecond().WriteTo(blob, num3);
        num3 += key.GetFirst().WriteTo(blob, num3);
        return blob;
    }

    /// <summary>
    /// Copies the header's bytes, as the system lays the structure out, into blob at offset.
    /// </summary>
    private static void WriteHeader(NCryptNative.KeyBlobHeader header, byte[] blob, int offset) {
        int size = global::System.Runtime.InteropServices.Marshal.SizeOf(typeof(NCryptNative.KeyBlobHeader));
        // Unmanaged scratch memory lets StructureToPtr produce the native layout; fDeleteOld is
        // false because the memory is fresh, and finally frees it even if the copy throws.
        global::System.IntPtr memory = global::System.Runtime.InteropServices.Marshal.AllocHGlobal(size);
        try {
            global::System.Runtime.InteropServices.Marshal.StructureToPtr(header, memory, false);
            global::System.Runtime.InteropServices.Marshal.Copy(memory, blob, offset, size);
        }
        finally {
            global::System.Runtime.InteropServices.Marshal.FreeHGlobal(memory);
        }
    }

    /// <summary>
    /// Each handle is set to null after disposal, so a second Dispose call does nothing.
    /// </summary>
    public void Dispose() {
        if (this.AlgorithmHandle != null) {
            this.AlgorithmHandle.Dispose();
            this.AlgorithmHandle = null;
        }

        if (this.HashHandle != null) {
            this.HashHandle.Dispose();
            this.HashHandle = null;
        }
    }
}
