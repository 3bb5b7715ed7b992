using System;
using System.IO;
using System.Security.Cryptography;

/// <summary>
/// Ciphers the packets of one connection after the handshake. Each direction has its own AES
/// counter-mode keystream, made from the session key and the 4-byte block the handshake gave that
/// direction, so ciphering and deciphering are the same XOR. A packet's 4-byte length prefix stays
/// plain, so that the other side can frame the packet before deciphering it.
/// </summary>
internal sealed class DataSink
{
    private readonly ICryptoTransform cipher;

    private readonly Keystream send;

    private readonly Keystream receive;

    private readonly bool restartEachPacket;

    private readonly int plainBytes;

    private DataSink(byte[] key, byte[] sendBlock, byte[] receiveBlock, bool restartEachPacket, bool lengthPrefixed)
    {
        using (Aes aes = Aes.Create())
        {
            aes.Mode = CipherMode.ECB;
            aes.Padding = PaddingMode.None;
            cipher = aes.CreateEncryptor(key, null);
        }
        send = new Keystream(sendBlock);
        receive = new Keystream(receiveBlock);
        this.restartEachPacket = restartEachPacket;
        plainBytes = lengthPrefixed ? 4 : 0;
    }

    /// <summary>
    /// sendBlock seeds what this side sends, receiveBlock what it receives: the other side passes
    /// the same two blocks the other way round. With restartEachPacket every packet is ciphered
    /// from the start of its keystream; otherwise the keystream runs on from packet to packet.
    /// lengthPrefixed: the segments given to Encrypt start with the 4-byte length.
    /// </summary>
    public static DataSink Create(byte[] key, byte[] sendBlock, byte[] receiveBlock, bool restartEachPacket, bool lengthPrefixed)
    {
        return new DataSink(key, sendBlock, receiveBlock, restartEachPacket, lengthPrefixed);
    }

    public void Encrypt(ArraySegment<byte> packet)
    {
        Apply(send, packet.Array, packet.Offset + plainBytes, packet.Count - plainBytes);
    }

    /// <summary>
    /// The reader holds the whole packet, its length prefix first; the body is deciphered in place
    /// and the read position stays at its start.
    /// </summary>
    public void Decrypt(PacketReader packet)
    {
        MemoryStream stream = packet.GetStream();
        Apply(receive, stream.GetBuffer(), 4, (int)stream.Length - 4);
    }

    private void Apply(Keystream keystream, byte[] data, int offset, int count)
    {
        lock (cipher)
        {
            if (restartEachPacket)
            {
                keystream.Position = 0;
            }
            for (int i = 0; i < count; i++)
            {
                int at = (int)(keystream.Position % 16);
                if (at == 0)
                {
                    // Counter block: the seed, four zero bytes, then the block number.
                    BitConverter.GetBytes(keystream.Position / 16).CopyTo(keystream.Counter, 8);
                    cipher.TransformBlock(keystream.Counter, 0, 16, keystream.Block, 0);
                }
                data[offset + i] ^= keystream.Block[at];
                keystream.Position++;
            }
        }
    }

    private sealed class Keystream
    {
        public readonly byte[] Counter = new byte[16];

        public readonly byte[] Block = new byte[16];

        public long Position;

        public Keystream(byte[] seed)
        {
            Array.Copy(seed, Counter, 4);
        }
    }
}
