using System;
using System.Text;

internal static class CipherHelper
{
    /// <summary>
    /// The bytes a signature of value under nonce must equal: the value's text (UTF-8) followed by
    /// the nonce (8 bytes, little-endian), run through the key's engine one block at a time.
    /// </summary>
    internal static byte[] ExpectedSignature(object value, ulong nonce, SubscriptionScope cipher)
    {
        byte[] text = Encoding.UTF8.GetBytes(Convert.ToString(value));
        byte[] message = new byte[text.Length + 8];
        Buffer.BlockCopy(text, 0, message, 0, text.Length);
        Buffer.BlockCopy(BitConverter.GetBytes(nonce), 0, message, text.Length, 8);
        int blocks = (message.Length + cipher.KeySize() - 1) / cipher.KeySize();
        byte[] expected = new byte[blocks * cipher.IvSize()];
        int written = 0;
        for (int done = 0; done < message.Length; done += cipher.KeySize())
        {
            written += cipher.Encrypt(message, done, Math.Min(cipher.KeySize(), message.Length - done), expected, written);
        }
        return expected;
    }
}
