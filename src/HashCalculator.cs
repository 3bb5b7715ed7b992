using System;
using System.Runtime.InteropServices;
using System.Xml.Serialization;
using System.Windows.Forms;
using UnitsNet;
using System.IO;
using System.Diagnostics;

/// <summary>
/// Block hash over 32-bit lanes with four accumulators of 16 bytes per round, usable in one shot,
/// over a stream, or incrementally through Reset, Update and Digest.
/// </summary>
internal sealed class HashCalculator
{
	private const uint NomagicPrime1 = 2654435761u;
	private const uint NomagicPrime2 = 2246822519u;
	private const uint Prime3 = 3266489917u;
	private const uint NomagicPrime4 = 668265263u;
	private const uint NomagicPrime5 = 374761393u;

	public struct HashState
	{
	public ulong TotalLength; 	// Total length so far 
	public uint Seed; 	// Initial hash seed 
	public uint Accumulator1; 	// First hash accumulator 
	public uint Accumulator2; 	// Second hash accumulator 
	public uint Accumulator3; 	// Third hash accumulator 
	public uint Accumulator4; 	// Fourth hash accumulator 
	public int BufferedLength; 		// Amount of data stored in mem 
	public byte[] BufferBytes; 	// Storage for locally buffered data 
	}
	protected HashState State;
	
	
	/// <summary>
	/// A blocklen of -1 means the whole array; any other value hashes only the first blocklen
	/// bytes, and lanes are read with BitConverter, so results follow the machine's byte order.
	/// </summary>
	public static UInt32 ComputeHash(byte[] data, int blocklen, UInt32 seed)
	{
		UInt32 hash;
		int i = 0;
		if (blocklen == -1)blocklen = data.Length;
		// / Process a large block 
		// Skip loop if less than 16 bytes 
		if (blocklen >= 16)
		{
			// This loop handles optimization and requires a minimum of
			// 16 bytes to operate. It will eat data until the remaining
			// block size is less 16.
			UInt32 first = seed + NomagicPrime1 + NomagicPrime2;
			UInt32 second = seed + NomagicPrime2;
			UInt32 third = seed;
			// Unsigned arithmetic wraps, so a seed of zero starts this accumulator at 2^32 minus
			// NomagicPrime1 rather than going negative.
			UInt32 fourth = seed - NomagicPrime1;
			// The loop runs while a full 16 bytes remain; for 40 bytes it runs at i = 0 and 16,
			// leaving i = 32 for the tail loops.
			int max_size = blocklen - 16;
			do
			{
				first = HashCalculator.Round(first, data, (i));
				i += 4;
				second = HashCalculator.Round(second, data, (i));
				i += 4;
				third = HashCalculator.Round(third, data, (i));
				i += 4;
				fourth = HashCalculator.Round(fourth, data, (i));
				i += 4;
			}
			while (i <= max_size);
			// Combine accumulators into a single hash.
			// 'Rotates' are used to increase variability in the superhash bits.
			hash = HashCalculator.RotateLeft(first, 1) + HashCalculator.RotateLeft(second, 7) + HashCalculator.RotateLeft(third, 12) + HashCalculator.RotateLeft(fourth, 18);
		}
		else
		{
			// Under 16 bytes the accumulators are never used and the hash starts from the seed
			// alone.
			hash = seed + NomagicPrime5;
		}
		// Hash in the total length
		hash += (UInt32)blocklen;
		// Process the last 4-bytes sets and loop if remaining data exists
		// Running in sets of 4 bytes. Remaining 1, 2 or 3 bytes are
		// indexed below for endian independence.
		for (; i <= blocklen - 4; i += 4)
		{
			// Hash the coming bytes
			hash += System.BitConverter.ToUInt32(data, (i)) * Prime3;
			hash = HashCalculator.RotateLeft(hash, 17) * NomagicPrime4;
		}
		// Process the last 1, 2 or 3 bytes
		for (; i < blocklen; i += 1)
		{
			hash += data[(i)] * NomagicPrime5;
			hash = HashCalculator.RotateLeft(hash, 11) * NomagicPrime1;
		}
		// Disperse the last bits
		hash ^= hash >> 15;
		hash *= NomagicPrime2;
		hash ^= hash >> 13;
		hash *= Prime3;
		hash ^= hash >> 16;
		return hash;
	}
	
	/// <summary>
	/// Hashes from the start of the stream whatever its position, and puts the position back
	/// afterwards; Read results are not checked, so a short read leaves stale bytes in the buffer.
	/// </summary>
	public static UInt32 ComputeHashFromStream(Stream stream, long blocklen, UInt32 seed)
	{
		UInt32 hash;
		byte[] buffer;
		int i;
		long processed = 0;
		// Verify the stream can be read and is seekable.
		if (!stream.CanRead || !stream.CanSeek)
			throw new InvalidOperationException("Need a readable seekable stream to compute checksum.");
		// The cast at the length step keeps only the low 32 bits of a length beyond 4 GiB.
		if (blocklen == -1)blocklen = stream.Length;
		long pos = stream.Position;
		stream.Seek(0, SeekOrigin.Begin);
		buffer = new byte[16];
		// / Process a large block 
		// Skip loop if less than 16 bytes 
		if (blocklen >= 16)
		{
			// This loop handles optimization and requires a minimum of
			// 16 bytes to operate. It will eat data until the remaining
			// block size is less 16.
			long max_size = blocklen - 16;
			UInt32 first = seed + NomagicPrime1 + NomagicPrime2;
			UInt32 second = seed + NomagicPrime2;
			UInt32 third = seed;
			UInt32 fourth = seed - NomagicPrime1;
			do
			{
				i = 0;
				stream.Read(buffer, 0, buffer.Length);
				first = HashCalculator.Round(first, buffer, (i));
				i += 4;
				second = HashCalculator.Round(second, buffer, (i));
				i += 4;
				third = HashCalculator.Round(third, buffer, (i));
				i += 4;
				fourth = HashCalculator.Round(fourth, buffer, (i));
				i += 4;
				processed += i;
			}
			while (processed <= max_size);
			// Combine accumulators into a single hash.
			// 'Rotates' are used to increase variability in the superhash bits.
			hash = HashCalculator.RotateLeft(first, 1) + HashCalculator.RotateLeft(second, 7) + HashCalculator.RotateLeft(third, 12) + HashCalculator.RotateLeft(fourth, 18);
		}
		else
		{
			hash = seed + NomagicPrime5;
		}
		// Hash in the total length
		hash += (UInt32)blocklen;
		// A fresh 4-byte buffer so each tail read fills exactly one lane.
		buffer = new byte[4];
		// Process the last 4-bytes sets and loop if remaining data exists
		// Running in sets of 4 bytes. Remaining 1, 2 or 3 bytes are
		// indexed below for endian independence.
		for (; processed <= blocklen - 4; processed += 4)
		{
			stream.Read(buffer, 0, buffer.Length);
			// Hash the remaining bytes
			hash += System.BitConverter.ToUInt32(buffer, (0)) * Prime3;
			hash = HashCalculator.RotateLeft(hash, 17) * NomagicPrime4;
		}
		buffer = new byte[1];
		// Process the last 1, 2 or 3 bytes
		for (; processed < blocklen; processed += 1)
		{
			stream.Read(buffer, 0, buffer.Length);
			hash += buffer[0] * NomagicPrime5;
			hash = HashCalculator.RotateLeft(hash, 11) * NomagicPrime1;
		}
		stream.Seek(pos, SeekOrigin.Begin);
		// Disperse the last bits
		hash ^= hash >> 15;
		hash *= NomagicPrime2;
		hash ^= hash >> 13;
		hash *= Prime3;
		hash ^= hash >> 16;
		return hash;
	}

	/// <summary>
	/// Must be called before Update, since BufferBytes is only allocated here; the accumulators
	/// start exactly as in ComputeHash so both give the same result for the same bytes.
	/// </summary>
	public void Reset(uint seed)
	{
		State.Seed = seed;
		State.Accumulator1 = seed + NomagicPrime1 + NomagicPrime2;
		State.Accumulator2 = seed + NomagicPrime2;
		State.Accumulator3 = seed;
		State.Accumulator4 = seed - NomagicPrime1;
		State.TotalLength = 0;
		State.BufferedLength = 0;

		State.BufferBytes = new byte[16];
	}

	/// <summary>
	/// Feeds blocklen bytes from the start of data; up to 15 bytes stay buffered between calls
	/// until 16 can form a round.
	/// </summary>
	public Boolean Update(byte[] data, int blocklen)
	{
		int i = 0;
		// TotalLength counts all bytes fed, so Digest can choose between the accumulator path and
		// the seed path.
		State.TotalLength += (UInt32) blocklen;
		if (State.BufferedLength + blocklen < 16)
		{
			// Not enough data to fill the storage, so just buffer it for later
			System.Array.Copy(data, 0, State.BufferBytes, State.BufferedLength, blocklen);
			State.BufferedLength += blocklen;
			return true;
		}

		if (State.BufferedLength > 0)
		{
			// There is some data in the buffer, fill out the buffer to be processed then
			int filled = 16 - State.BufferedLength;
			System.Array.Copy(data, 0, State.BufferBytes, State.BufferedLength, filled);
			// Hash the bytes in the buffer first.
			State.Accumulator1 = Round(State.Accumulator1, State.BufferBytes, (i));
			i += 4;
			State.Accumulator2 = Round(State.Accumulator2, State.BufferBytes, (i));
			i += 4;
			State.Accumulator3 = Round(State.Accumulator3, State.BufferBytes, (i));
			i += 4;
			State.Accumulator4 = Round(State.Accumulator4, State.BufferBytes, (i));
			i += 4;
			// Skips the bytes just used to top up the buffer; with 5 buffered, the first 11 bytes
			// of data complete the round and i resumes at 11.
			i = filled;
			State.BufferedLength = 0;
		}

		if (i <= blocklen - 16)
		{
			// This loop handles optimization and requires a minimum of
			// 16 bytes to operate. It will eat data until the remaining
			// block size is less 16. In here, we are not using the buffer.
			int max_size = blocklen - 16;
			uint first = State.Accumulator1;
			uint second = State.Accumulator2;
			uint third = State.Accumulator3;
			uint fourth = State.Accumulator4;
			do
			{
				first = Round(first, data, (i));
				i += 4;
				second = Round(second, data, (i));
				i += 4;
				third = Round(third, data, (i));
				i += 4;
				fourth = Round(fourth, data, (i));
				i += 4;
			}
			while (i <= max_size);
			State.Accumulator1 = first;
			State.Accumulator2 = second;
			State.Accumulator3 = third;
			State.Accumulator4 = fourth;
		}

		// Leftover bytes, always fewer than 16, become the new buffer contents.
		if (i < blocklen)
		{
			// Copy the remaining bytes that did not feed into the processing section
			System.Array.Copy(data, i, State.BufferBytes, 0, blocklen - i);
			State.BufferedLength = blocklen - i;
		}

		return true;
	}

	/// <summary>
	/// Does not change the state, so more Update calls may follow and Digest can be called again.
	/// </summary>
	public UInt32 Digest()
	{
		int i = 0;
		uint hash;
		// Tests the total fed rather than the buffered count, because accumulators may have
		// absorbed earlier rounds even when the buffer is short.
		if (State.TotalLength >= 16)
		{
			// Combine accumulators into a single hash.
			// 'Rotates' are used to increase variability in the superhash bits.
			hash = RotateLeft(State.Accumulator1, 1) + RotateLeft(State.Accumulator2, 7) + RotateLeft(State.Accumulator3, 12) + RotateLeft(State.Accumulator4, 18);
		}
		else
		{
			hash = State.Seed + NomagicPrime5;
		}

		// Hash in the total length
		hash += (UInt32)State.TotalLength;
		// Process the last 4-bytes sets and loop if remaining data exists
		// Running in sets of 4 bytes. Remaining 1, 2 or 3 bytes are
		// indexed below for endian independence.
		for (; i <= State.BufferedLength - 4; i += 4)
		{
			// Hash the coming bytes
			hash += System.BitConverter.ToUInt32(State.BufferBytes, (i)) * Prime3;
			hash = RotateLeft(hash, 17) * NomagicPrime4;
		}

		// Process the last 1, 2 or 3 bytes
		for (; i < State.BufferedLength; i += 1)
		{
			hash += State.BufferBytes[(i)] * NomagicPrime5;
			hash = RotateLeft(hash, 11) * NomagicPrime1;
		}

		// Disperse the last bits
		hash ^= hash >> 15;
		hash *= NomagicPrime2;
		hash ^= hash >> 13;
		hash *= Prime3;
		hash ^= hash >> 16;
		return hash;
	}

	private static uint Round(uint accumulator, byte[] buffer, int offset)
	{
		uint lane = System.BitConverter.ToUInt32(buffer, offset);
		accumulator += lane * NomagicPrime2;
		accumulator = RotateLeft(accumulator, 13);
		accumulator *= NomagicPrime1;
		return accumulator;
	}
	
	/// <summary>
	/// Count must be within 1 to 31; C# masks shift counts to 5 bits, so 0 would OR the value with
	/// itself.
	/// </summary>
	private static uint RotateLeft(uint value, int count)
	{
		return (value << count) | (value >> (32 - count));
	}
}
