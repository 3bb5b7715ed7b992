using System.IO;

/// <summary>
/// The CSV parser: reads the text through a BufferedCharReader and splits it into records at line
/// ends and into fields at the delimiter. A field in quotes may hold delimiters, line ends and
/// doubled quotes; blank lines are skipped. Each record is kept in the reading state.
/// </summary>
internal sealed class CsvParser : ICsvParser
{
    private readonly BufferedCharReader fieldReader;

    public CsvParser(TextReader reader) : this(reader, new CsvConfiguration())
    {
    }

    public CsvParser(TextReader reader, CsvConfiguration configuration)
    {
        fieldReader = new BufferedCharReader(reader, configuration, false);
    }

    public CsvReader GetContext()
    {
        return fieldReader.Reader;
    }

    /// <summary>
    /// The next record's fields, or null at the end of the text.
    /// </summary>
    public string[] Read()
    {
        CsvReader context = fieldReader.Reader;
        context.state.Clear();
        context.rawRecordBuilder.Clear();
        int c = NextChar();
        while (c == '\r' || c == '\n')
        {
            // A blank line: its line end is left out of the next record's raw text.
            fieldReader.SetSegmentStart(0);
            fieldReader.AdvanceMarker();
            c = NextChar();
        }
        if (c == -1)
        {
            context.currentRecord = null;
            return null;
        }
        bool endOfRecord;
        do
        {
            endOfRecord = c == context.GetOptions().Quote ? ReadQuotedField() : ReadField(c);
            context.state.Append(fieldReader.GetField());
            if (!endOfRecord)
            {
                c = NextChar();
            }
        }
        while (!endOfRecord);
        context.currentRecord = context.state.ToArray();
        return context.currentRecord;
    }

    /// <summary>
    /// Reads an unquoted field whose first char, c, is already read, up to the delimiter (false) or
    /// the line end or the end of the text (true); the field ends before that char.
    /// </summary>
    private bool ReadField(int c)
    {
        while (true)
        {
            if (c == -1)
            {
                fieldReader.SetFieldEnd();
                return true;
            }
            if (c == GetDelimiter())
            {
                fieldReader.SetFieldEnd(-1);
                return false;
            }
            if (c == '\r' || c == '\n')
            {
                fieldReader.SetFieldEnd(-1);
                ReadLineEnd(c);
                return true;
            }
            c = NextChar();
        }
    }

    /// <summary>
    /// Reads a quoted field whose opening quote is read: a doubled quote stands for one quote, and
    /// the field ends at the closing quote. Text after the closing quote, or a missing closing
    /// quote, marks the field bad, and the text is kept up to the delimiter or line end.
    /// </summary>
    private bool ReadQuotedField()
    {
        char quote = fieldReader.Reader.GetOptions().Quote;
        fieldReader.AdvanceMarker();
        while (true)
        {
            int c = NextChar();
            if (c == -1)
            {
                fieldReader.Reader.isQuoted = true;
                fieldReader.SetFieldEnd();
                return true;
            }
            if (c != quote)
            {
                continue;
            }
            c = NextChar();
            if (c == quote)
            {
                // Keeps the first quote of the pair and goes on after the second.
                fieldReader.SetFieldEnd(-1);
                fieldReader.CommitSegment();
                continue;
            }
            if (c == -1)
            {
                fieldReader.SetFieldEnd(-1);
                return true;
            }
            fieldReader.SetFieldEnd(-2);
            if (c == GetDelimiter())
            {
                return false;
            }
            if (c == '\r' || c == '\n')
            {
                ReadLineEnd(c);
                return true;
            }
            fieldReader.Reader.isQuoted = true;
            fieldReader.CommitSegment();
            fieldReader.AdvanceMarker(-1);
            return ReadField(c);
        }
    }

    /// <summary>
    /// After a '\r', a following '\n' belongs to the same line end; any other char is given back.
    /// </summary>
    private void ReadLineEnd(int c)
    {
        if (c == '\r' && NextChar() is int next && next != '\n' && next != -1)
        {
            fieldReader.AdvanceCursor(-1);
            fieldReader.SetSegmentEnd(0);
        }
    }

    private int GetDelimiter()
    {
        return fieldReader.Reader.GetOptions().Delimiter[0];
    }

    private int NextChar()
    {
        if (fieldReader.IsBufferExhausted && !fieldReader.FillBuffer())
        {
            return -1;
        }
        return fieldReader.ReadChar();
    }

    public void Dispose()
    {
        fieldReader.Dispose();
    }
}
