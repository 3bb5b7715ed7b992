using System;
using System.Collections;
using System.Globalization;
using System.IO;

/// <summary>
/// Writes the text of a PDF file to a stream, one byte a character, and keeps the byte position
/// for the cross-reference table. Numbers are written in the invariant culture.
/// </summary>
internal sealed class PdfWriter : IDisposable
{
    private readonly Stream stream;
    private long position;

    public PdfWriter(Stream stream)
    {
        this.stream = stream;
    }

    /// <summary>
    /// The value of a dictionary's /Type entry.
    /// </summary>
    public enum PdfObjectKind
    {
        Catalog,
        Pages,
        Page,
        ExtGState,
        XObject,
        FontDescriptor,
        Font
    }

    /// <summary>
    /// An indirect object, written in a dictionary or array as a reference to its number.
    /// </summary>
    public interface IPdfReference
    {
        int GetObjectNumber();
    }

    public long GetPosition()
    {
        return position;
    }

    public void WriteFormat(string format, params object[] args)
    {
        Write(string.Format(CultureInfo.InvariantCulture, format, args));
    }

    public void WriteLine(string format, params object[] args)
    {
        WriteFormat(format, args);
        WriteNewLine();
    }

    public void WriteNewLine()
    {
        Write("\n");
    }

    public void Write(string text)
    {
        byte[] bytes = new byte[text.Length];
        for (int i = 0; i < text.Length; i++)
        {
            bytes[i] = text[i] < 256 ? (byte)text[i] : (byte)'?';
        }
        stream.Write(bytes, 0, bytes.Length);
        position += bytes.Length;
    }

    public void WriteDictionary(IDictionary dictionary)
    {
        Write("<<");
        foreach (DictionaryEntry entry in dictionary)
        {
            Write(" " + entry.Key + " ");
            WriteValue(entry.Value);
        }
        Write(" >>");
    }

    public void Dispose()
    {
        stream.Flush();
    }

    // Names and strings come with their delimiters; an enum is written as a name.
    private void WriteValue(object value)
    {
        IPdfReference reference = value as IPdfReference;
        if (reference != null)
        {
            WriteFormat("{0} 0 R", reference.GetObjectNumber());
        }
        else if (value is string)
        {
            Write((string)value);
        }
        else if (value is IDictionary)
        {
            WriteDictionary((IDictionary)value);
        }
        else if (value is IEnumerable)
        {
            Write("[");
            string separator = string.Empty;
            foreach (object item in (IEnumerable)value)
            {
                Write(separator);
                WriteValue(item);
                separator = " ";
            }
            Write("]");
        }
        else if (value is bool)
        {
            Write((bool)value ? "true" : "false");
        }
        else if (value is DateTime)
        {
            Write("(D:" + ((DateTime)value).ToString("yyyyMMddHHmmss", CultureInfo.InvariantCulture) + ")");
        }
        else if (value is Enum)
        {
            Write(StringTable.Lookup(1354069760) + value);
        }
        else if (value is double)
        {
            Write(((double)value).ToString("0.######", CultureInfo.InvariantCulture));
        }
        else
        {
            WriteFormat("{0}", value);
        }
    }
}
