/*
 * Converts byte arrays to and from text, either as Base64 or as hex with an optional prefix and
 * separator, according to flags passed to the constructor. The constructor checks the flags and
 * then fixes the separator and the per-byte character stride. ConvertToString and
 * ConvertFromString choose Base64 or hex on each call. Values that are not byte arrays, and null
 * text, go to the base converter.
 */
using System;
using System.Text;

internal sealed class BinaryStringConverter : BaseConverter
{
    private readonly BinaryEncoding _encoding;
    private readonly string _separator;
    private readonly byte _charsPerByte;

    /// <summary>
    /// Base64 cannot be combined with any hex flag. ValidateEncoding throws in that case, before
    /// the separator or the stride is set.
    /// </summary>
    public BinaryStringConverter(BinaryEncoding encoding = BinaryEncoding.Hexadecimal | BinaryEncoding.HexInclude0x)
    {
        _encoding = encoding;
        ValidateEncoding();
        _separator = (encoding & BinaryEncoding.HexDashes) == BinaryEncoding.HexDashes
            ? StringTable.Lookup(1354042301)
            : string.Empty;
        // FromHex steps through the text by this stride: two hex digits per byte, or three
        // characters per byte when a separator follows each digit pair.
        _charsPerByte = (byte)((encoding & BinaryEncoding.HexDashes) == BinaryEncoding.HexDashes ? 3 : 2);
    }

    public override string ConvertToString(object value, Target target, MemberMap map)
    {
        byte[] bytes = value as byte[];
        if (bytes == null)
        {
            return base.ConvertToString(value, target, map);
        }

        if ((_encoding & BinaryEncoding.Base64) == BinaryEncoding.Base64)
        {
            return Convert.ToBase64String(bytes);
        }

        return ToHex(bytes);
    }

    public override object ConvertFromString(string text, Context context, MemberMap map)
    {
        if (text == null)
        {
            return base.ConvertFromString(text, context, map);
        }

        if ((_encoding & BinaryEncoding.Base64) == BinaryEncoding.Base64)
        {
            return Convert.FromBase64String(text);
        }

        return FromHex(text);
    }

    private string ToHex(byte[] bytes)
    {
        StringBuilder builder = new StringBuilder();
        if ((_encoding & BinaryEncoding.HexInclude0x) == BinaryEncoding.HexInclude0x)
        {
            builder.Append(StringTable.Lookup(1354042293));
        }

        if (bytes.Length >= 1)
        {
            builder.Append(bytes[0].ToString(StringTable.Lookup(1354042286)));
        }

        // The separator goes before every byte after the first, so none trails the output. An
        // empty array yields only the prefix, or an empty string.
        for (int i = 1; i < bytes.Length; i++)
        {
            builder.Append(_separator + bytes[i].ToString(StringTable.Lookup(1354042286)));
        }

        return builder.ToString();
    }

    private byte[] FromHex(string text)
    {
        bool hasPrefix = text.StartsWith(StringTable.Lookup(1354042293));
        // The array size comes from the text length and the stride. Without the prefix or
        // separators, four characters give (4+1)/2 = 2 bytes; with separators, five give (5+1)/3 =
        // 2. With the prefix, six characters give (6-1)/2 = 2, read at i = 2 and 4 into indexes 0
        // and 1.
        byte[] bytes = new byte[hasPrefix ? (text.Length - 1) / _charsPerByte : (text.Length + 1) / _charsPerByte];

        int prefixOffset = hasPrefix ? 1 : 0;
        for (int i = prefixOffset * 2; i < text.Length; i += _charsPerByte)
        {
            bytes[(i - prefixOffset) / _charsPerByte] = Convert.ToByte(text.Substring(i, 2), 16);
        }

        return bytes;
    }

    private void ValidateEncoding()
    {
        if ((_encoding & BinaryEncoding.Base64) != BinaryEncoding.Base64)
        {
            return;
        }

        // Throws only when Base64 is set together with any hex flag. The exception's Data carries
        // the rejected flags.
        if ((_encoding & (BinaryEncoding.Hexadecimal | BinaryEncoding.HexDashes | BinaryEncoding.HexInclude0x)) == 0)
        {
            return;
        }

        throw new ConverterException(StringTable.Lookup(1354042279) + _encoding.ToString())
        {
            Data = { { StringTable.Lookup(1354042154), _encoding } }
        };
    }
}
