/*
 * Manages the character buffer of a wrapped CsvReader by reading and rewriting that reader's
 * fields directly, so this class and the lexer share one set of positions. FillBuffer or
 * FillBufferAsync loads the next block once bufferPosition reaches fieldLength, keeping any
 * unfinished text. ReadChar then consumes characters, and the Advance and Set methods place
 * markers relative to the cursor. CommitSegment and GetField copy the marked spans into the
 * raw-record and field builders. Disposing drops the wrapped reader.
 */
using System;
using System.IO;
using System.Threading.Tasks;

internal sealed class BufferedCharReader : ReaderBase, IDisposable
{
    /// <summary>
    /// Every member reads and writes this CsvReader's fields in place; Dispose7 sets it to null.
    /// </summary>
    private CsvReader _lexer;
    private bool _disposed;
    public BufferedCharReader(TextReader reader, CsvConfiguration configuration, bool leaveOpen)
    {
        _lexer = new CsvReader(reader, configuration, leaveOpen);
    }
    public CsvReader Reader
    {
        get
        {
            return this._lexer;
        }
    }
    public bool IsBufferExhausted
    {
        get
        {
            // fieldLength holds the end index of the valid characters in buffer, so a cursor at or
            // past it has nothing left to read.
            return this._lexer.bufferPosition >= this._lexer.fieldLength;
        }
    }
    public bool FillBuffer()
    {
        // Refilling is allowed only once every loaded character has been consumed; otherwise the
        // StringTable message is thrown.
        if (!IsBufferExhausted)
        {
            throw new InvalidOperationException(StringTable.Lookup(1354040207));
        }
        // On the first fill, a zero-length buffer is replaced by one of BufferSize characters.
        if (this._lexer.buffer.Length == 0)
        {
            this._lexer.buffer = new char[this._lexer.GetOptions().BufferSize];
        }
        if (this._lexer.fieldLength > 0)
        {
            // Keeps everything from the earlier of bufferLength and columnIndex onward, so a field
            // or raw segment that spans the refill survives, and shifts every index left by that
            // start. Example: fieldLength 4, bufferLength 2, columnIndex 1 and position 4 give
            // start 1, kept 3, a new buffer of 3 + BufferSize and position 3.
            int start = Math.Min(this._lexer.bufferLength, this._lexer.columnIndex);
            int kept = this._lexer.fieldLength - start;
            int shift = this._lexer.fieldLength - kept;
            char[] newBuffer = new char[kept + this._lexer.GetOptions().BufferSize];
            Array.Copy(this._lexer.buffer, start, newBuffer, 0, kept);
            this._lexer.buffer = newBuffer;
            this._lexer.bufferPosition -= shift;
            this._lexer.bufferLength -= shift;
            // lineNumber is 0 after CommitSegment, so it is clamped at 0 rather than going
            // negative.
            this._lexer.lineNumber = Math.Max(this._lexer.lineNumber - shift, 0);
            this._lexer.columnIndex -= shift;
            this._lexer.fieldStart -= shift;
        }
        // Reads up to BufferSize characters after the kept ones; the new buffer has exactly that
        // much room when bufferPosition equals the kept count.
        this._lexer.fieldLength = this._lexer.reader.Read(this._lexer.buffer, this._lexer.bufferPosition, this._lexer.GetOptions().BufferSize);
        // Zero means the stream has ended, so fieldLength is left at 0 and false is returned.
        if (this._lexer.fieldLength == 0)
        {
            return false;
        }
        else
        {
            // Read returns a count, so adding the write offset turns it back into an end index.
            this._lexer.fieldLength += this._lexer.bufferPosition;
            return true;
        }
    }
    public async Task<bool> FillBufferAsync()
    {
        if (!IsBufferExhausted)
        {
            throw new InvalidOperationException(StringTable.Lookup(1354040207));
        }
        if (this._lexer.buffer.Length == 0)
        {
            this._lexer.buffer = new char[this._lexer.GetOptions().BufferSize];
        }
        if (this._lexer.fieldLength > 0)
        {
            int start = Math.Min(this._lexer.bufferLength, this._lexer.columnIndex);
            int kept = this._lexer.fieldLength - start;
            int shift = this._lexer.fieldLength - kept;
            char[] newBuffer = new char[kept + this._lexer.GetOptions().BufferSize];
            Array.Copy(this._lexer.buffer, start, newBuffer, 0, kept);
            this._lexer.buffer = newBuffer;
            this._lexer.bufferPosition -= shift;
            this._lexer.bufferLength -= shift;
            this._lexer.lineNumber = Math.Max(this._lexer.lineNumber - shift, 0);
            this._lexer.columnIndex -= shift;
            this._lexer.fieldStart -= shift;
        }
        // The same steps as FillBuffer, except that the read is awaited and ConfigureAwait(false)
        // avoids resuming on the caller's synchronization context.
        this._lexer.fieldLength = await _lexer.reader.ReadAsync(this._lexer.buffer, this._lexer.bufferPosition, this._lexer.GetOptions().BufferSize).ConfigureAwait(false);
        if (this._lexer.fieldLength == 0)
        {
            return false;
        }
        else
        {
            this._lexer.fieldLength += this._lexer.bufferPosition;
            return true;
        }
    }
    public int ReadChar()
    {
        // There is no bounds check here, so callers must make sure IsBufferExhausted is false,
        // refilling first if needed.
        char ch = this._lexer.buffer[this._lexer.bufferPosition];
        this._lexer.bufferPosition += 1;
        // Moves fieldStart along with the cursor, so by default the raw segment ends after the
        // last character read.
        this._lexer.fieldStart = this._lexer.bufferPosition;
        this._lexer.charsRead++;
        return ch;
    }
    public string GetField()
    {
        // Flushes the pending spans first, so fieldBuilder holds the complete field.
        CommitSegment();

        if (this._lexer.isQuoted)
        {
            // The FieldProcessed callback runs only for quoted fields and only when one is
            // configured.
            this._lexer.GetOptions().FieldProcessed?.Invoke(this._lexer);
        }
        this._lexer.isQuoted = false;
        string field = this._lexer.fieldBuilder.ToString();
        this._lexer.fieldBuilder.Clear();
        return field;
    }
    public void CommitSegment()
    {
        if (this._lexer.GetOptions().CountBytes)
        {
            // When CountBytes is on, the bytes for the span from columnIndex to the cursor are
            // counted with the configured Encoding.
            this._lexer.bytesRead += this._lexer.GetOptions().Encoding.GetByteCount(this._lexer.buffer, this._lexer.columnIndex, this._lexer.bufferPosition - this._lexer.columnIndex);
        }
        // The raw text covers columnIndex up to fieldStart, independent of the field-value span
        // below.
        this._lexer.rawRecordBuilder.Append(new string(this._lexer.buffer, this._lexer.columnIndex, this._lexer.fieldStart - this._lexer.columnIndex));
        this._lexer.columnIndex = this._lexer.fieldStart;
        // The field value covers bufferLength up to lineNumber, so SetFieldEnd must have placed
        // lineNumber at or after bufferLength, or the string constructor throws on the negative
        // length. Example: bufferLength 2 and lineNumber 5 append buffer[2..4].
        int num1 = this._lexer.lineNumber - this._lexer.bufferLength;
        this._lexer.fieldBuilder.Append(new string(this._lexer.buffer, this._lexer.bufferLength, num1));
        // The next value span starts at the cursor, and lineNumber stays 0 until SetFieldEnd sets
        // it again.
        this._lexer.bufferLength = this._lexer.bufferPosition;
        this._lexer.lineNumber = 0;
    }
    public void AdvanceCursor(int offset = 0)
    {
        // The offset is relative to the cursor, and a negative result is ignored, leaving the
        // field unchanged; the four setters below follow the same rule.
        int num = this._lexer.bufferPosition + offset;
        if (num >= 0)
        {
            this._lexer.bufferPosition = num;
        }
    }
    public void AdvanceMarker(int offset = 0)
    {
        int num = this._lexer.bufferPosition + offset;
        if (num >= 0)
        {
            // Marks where CommitSegment starts copying the field value.
            this._lexer.bufferLength = num;
        }
    }
    public void SetFieldEnd(int offset = 0)
    {
        int num = this._lexer.bufferPosition + offset;
        if (num >= 0)
        {
            // Marks where CommitSegment stops copying the field value.
            this._lexer.lineNumber = num;
        }
    }
    public void SetSegmentStart(int offset)
    {
        int num = this._lexer.bufferPosition + offset;
        if (num >= 0)
        {
            // Start of both the raw segment and the byte-counted span.
            this._lexer.columnIndex = num;
        }
    }
    public void SetSegmentEnd(int offset)
    {
        int num = this._lexer.bufferPosition + offset;
        if (num >= 0)
        {
            // End of the raw segment; ReadChar also moves it with every character.
            this._lexer.fieldStart = num;
        }
    }
    public void Dispose()
    {
        // Disposes the wrapped reader unless its hasHeaderRecord is true; a null reader also
        // passes true.
        Dispose7(this._lexer?.hasHeaderRecord != true);
        GC.SuppressFinalize(this);
    }
    /// <param name="disposing">
    ///     <see langword="true" /> to release both managed and unmanaged resources; <see langword="false" />
    ///     to release only unmanaged resources.
    /// </param>
    protected void Dispose7(bool disposing)
    {
        // Repeated calls do nothing.
        if (_disposed)
        {
            return;
        }

        if (disposing)
        {
            _lexer?.Dispose();
        }
        // The reference is dropped even when the reader was not disposed.
        _lexer = null;
        _disposed = true;
    }
}
