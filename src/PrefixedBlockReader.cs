/*
 * Reads one length-prefixed block through the inherited cipher. The 4-byte header is transformed
 * alone to get the payload length. The whole block, header included, is then read and transformed,
 * and the payload is copied out from behind the header.
 */
using System;
using System.IO;

internal sealed class PrefixedBlockReader : CascadeCipher
{
    public PrefixedBlockReader(byte[] password, byte[] salt) : base(password, salt)
    {
    }

    public byte[] ReadPrefixedBlock(StreamBase stream, ChunkSource source)
    {
        byte[] header = new byte[4];
        ReadFully(stream, header, 0, header.Length);
        int length = ReadInt32(Transform(header, false), 0);
        if (length < 0)
        {
            throw new InvalidDataException("Invalid block length.");
        }

        int blockLength = AlignWithHeader(length);
        // Rejects a block size too small to hold the 4-byte header plus the payload.
        if (blockLength < 4 || blockLength - 4 < length)
        {
            throw new InvalidDataException("Invalid block length.");
        }

        byte[] block = new byte[blockLength];
        ReadFully(stream, block, 4, blockLength - 4);
        // The raw header is put back at the front because the transform runs over the whole block.
        Buffer.BlockCopy(header, 0, block, 0, 4);

        byte[] decrypted = Transform(block, false);
        if (decrypted == null || decrypted.Length - 4 < length)
        {
            throw new InvalidDataException("Invalid block length.");
        }

        byte[] payload = new byte[length];
        Buffer.BlockCopy(decrypted, 4, payload, 0, length);
        return payload;
    }

    private static void ReadFully(StreamBase stream, byte[] buffer, int offset, int? count)
    {
        // Loops because a single Read can return fewer bytes than requested. A zero return ends
        // the loop, and any count still remaining means the stream ended early.
        int remaining = count ?? buffer.Length - offset;
        int read;
        while ((read = stream.Read(buffer, offset, remaining)) > 0)
        {
            offset += read;
            remaining -= read;
        }

        if (remaining > 0)
        {
            throw new EndOfStreamException("Stream ended before the block was fully read.");
        }
    }
}
