/*
 * Keeps a circular window of recently produced bytes for back-reference decoding. Put appends one
 * byte. CopyFromHistory replays bytes from a given distance back, writing them to the writer and
 * appending them to the window again.
 */
using System;
using System.IO;

internal sealed class OutputWindow
{
	private readonly byte[] buffer;

	private readonly int mask;

	private int position;

	public OutputWindow(int size)
	{
		this.buffer = new byte[size];
		this.position = 0;
		// Example: size 8 gives mask 7, and positions wrap by bitwise and. Size 6 is not a power
		// of two, so it uses the slower modulo path.
		if (size > 0 && (size & size - 1) == 0)
		{
			this.mask = size - 1;
			return;
		}
		this.mask = 0;
	}

	public void Put(int value)
	{
		this.buffer[this.position] = (byte)value;
		if (this.mask != 0)
		{
			this.position = (this.position + 1 & this.mask);
			return;
		}
		this.position = (this.position + 1) % this.buffer.Length;
	}

	public void CopyFromHistory(int distance, int length, BinaryWriter writer)
	{
		if (length < 0 || distance < 1 || distance > this.buffer.Length)
		{
			throw new Exception();
		}
		if (this.mask != 0)
		{
			// Example: position 2, distance 3 and size 8 give start (2-3+8)&7 = 7.
			int num = this.position - distance + this.buffer.Length & this.mask;
			for (int i = 0; i < length; i++)
			{
				writer.Write(this.buffer[num]);
				// Each copied byte is written back into the window, so a length greater than the
				// distance repeats the recent bytes as a pattern.
				this.buffer[this.position] = this.buffer[num];
				num = (num + 1 & this.mask);
				this.position = (this.position + 1 & this.mask);
			}
			return;
		}
		int num2 = (this.position - distance + this.buffer.Length) % this.buffer.Length;
		for (int j = 0; j < length; j++)
		{
			writer.Write(this.buffer[num2]);
			this.buffer[this.position] = this.buffer[num2];
			num2 = (num2 + 1) % this.buffer.Length;
			this.position = (this.position + 1) % this.buffer.Length;
		}
	}
}
