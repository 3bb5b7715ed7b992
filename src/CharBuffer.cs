/*
 * Growable char buffer whose backing array is rented from, and returned to, a pool that the caller
 * passes into each call rather than one stored in the struct. A write position marks how much of
 * the array is in use. Appends grow the buffer by renting a larger array, copying the used part
 * over and returning the old array. Release hands the array back and resets the position. Because
 * this is a struct, a copy shares the array but keeps its own position.
 */
using System;

internal struct CharBuffer
{
    /// <summary>
    /// Null until an array has been rented; IsUnallocated reports this.
    /// </summary>
    private char[] buffer;
    private int position;

    private CharBuffer(char[] buffer)
    {
        this.buffer = buffer;
        this.position = 0;
    }

    public int Length() => this.position;

    /// <summary>
    /// Only moves the write position; capacity is not checked and the array is left unchanged.
    /// </summary>
    public void Length(int value) => this.position = value;

    public bool IsUnallocated() => this.buffer == null;

    public void Append(ArrayBuffer<char> bufferPool, char value)
    {
        // Grows only when the array is exactly full, so most appends just write and advance.
        if (this.position == this.buffer.Length)
            this.EnsureCapacity(bufferPool, 1);
        var chars = this.buffer;
        var index = this.position;
        this.position = index + 1;
        chars[index] = value;
    }

    public void AppendRange(ArrayBuffer<char> bufferPool, char[] source, int startIndex, int count)
    {
        if (this.position + count >= this.buffer.Length)
            this.EnsureCapacity(bufferPool, count);
        Array.Copy(source, startIndex, this.buffer, this.position, count);
        this.position += count;
    }

    public void Release(ArrayBuffer<char> bufferPool)
    {
        if (this.buffer != null)
        {
            // The array goes back to the pool before the field is cleared, so this struct no
            // longer refers to it.
            CharBufferHelper.Write(bufferPool, this.buffer);
            this.buffer = null;
        }

        this.position = 0;
    }

    private void EnsureCapacity(ArrayBuffer<char> bufferPool, int appendLength)
    {
        // Asks for twice the needed length: with position 10 and one char to append, the request
        // is (10 + 1) * 2 = 22.
        var newBuffer = CharBufferHelper.ToArray(bufferPool, (this.position + appendLength) * 2);
        if (this.buffer != null)
        {
            Array.Copy(this.buffer, newBuffer, this.position);
            // The old array is returned only after its used part has been copied into the new one.
            CharBufferHelper.Write(bufferPool, this.buffer);
        }

        this.buffer = newBuffer;
    }

    public override string ToString()
    {
        return this.Substring(0, this.position);
    }

    /// <summary>
    /// Reads the raw array, so the range is not limited to the written length.
    /// </summary>
    public string Substring(int startIndex, int length) => new string(this.buffer, startIndex, length);

    public char[] GetBuffer() => this.buffer;
}
