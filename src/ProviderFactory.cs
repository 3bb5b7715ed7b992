/*
 * Create returns a SecureCharBuffer only when it passes a round-trip self-test, and returns a
 * DefaultProvider when it fails that test or its construction throws.
 */
using System;

static class ProviderFactory
{

    public static ColorBuffer Create()
    {
        return TryCreateSecure() ?? new DefaultProvider();
    }


    static ColorBuffer TryCreateSecure()
    {
        try
        {
            var provider = new SecureCharBuffer();
            if (Verify(provider))
            {
                return provider;
            }

            // A buffer that fails the test is disposed here, because the caller only receives
            // null.
            provider.Dispose();
            return null;
        }
        catch (Exception e) when (!IsCritical(e))
        {
            return null;
        }
    }


    static bool IsCritical(Exception e)
    {
        // These two are let through so that a request to stop or interrupt the thread still
        // reaches it.
        return e is System.Threading.ThreadAbortException || e is System.Threading.ThreadInterruptedException;
    }


    /// <summary>
    /// Round-trips three bytes through the buffer: it must then hold three, give them back, and
    /// hold none after a clear.
    /// </summary>
    static bool Verify(ColorBuffer provider)
    {
        // The three values cover zero, the top of the byte range and a value between them.
        var bytes = new byte[] { 0, 130, 255 };
        for (var i = 0; i < bytes.Length; i++)
        {
            var value = bytes[i];
            provider.WriteByteAt(i, ref value);
        }

        if (provider.Length != bytes.Length)
        {
            return false;
        }
        for (var i = 0; i < bytes.Length; i++)
        {
            provider.ReadByteAt(i, out var b);
            if (b != bytes[i])
            {
                return false;
            }
        }

        provider.Clear();
        return provider.Length == 0;
    }
}
