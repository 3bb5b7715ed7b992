using System;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using Microsoft.Win32.SafeHandles;

/// <summary>
/// Windows CNG (ncrypt.dll), as NativeHash calls it: open a storage provider, import an RSA public
/// key blob, and run raw blocks through it. Windows only.
/// </summary>
internal static class NCryptNative
{
    /// <summary>
    /// The head of a CNG RSA key blob; the exponent's and the modulus' bytes follow it.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct KeyBlobHeader
    {
        public uint Magic;

        /// <summary>
        /// The modulus' length in bits.
        /// </summary>
        public int Version;

        public int KeyLength;

        public int ModulusLength;

        public int Prime1Length;

        public int Prime2Length;
    }

    internal sealed class NCryptProviderHandle : SafeHandleZeroOrMinusOneIsInvalid
    {
        private NCryptProviderHandle() : base(true)
        {
        }

        protected override bool ReleaseHandle()
        {
            return NCryptFreeObject(handle) == 0;
        }
    }

    internal sealed class NCryptKeyHandle : SafeHandleZeroOrMinusOneIsInvalid
    {
        private NCryptKeyHandle() : base(true)
        {
        }

        protected override bool ReleaseHandle()
        {
            return NCryptFreeObject(handle) == 0;
        }
    }

    [DllImport("ncrypt.dll", CharSet = CharSet.Unicode)]
    internal static extern int NCryptOpenStorageProvider(out NCryptProviderHandle provider, string providerName, uint flags);

    [DllImport("ncrypt.dll", CharSet = CharSet.Unicode)]
    internal static extern int NCryptImportKey(NCryptProviderHandle provider, IntPtr importKey, string blobType, IntPtr parameters, out NCryptKeyHandle key, byte[] data, int dataLength, uint flags);

    [DllImport("ncrypt.dll")]
    internal static extern int NCryptEncrypt(NCryptKeyHandle key, byte[] input, int inputLength, IntPtr paddingInfo, byte[] output, int outputLength, out int resultLength, int flags);

    [DllImport("ncrypt.dll")]
    private static extern int NCryptFreeObject(IntPtr handle);

    internal static void ThrowIfFailed(int status)
    {
        if (status != 0)
        {
            throw new CryptographicException(status);
        }
    }
}
