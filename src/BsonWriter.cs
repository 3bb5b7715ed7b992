/*
 * Serializes a tree of TreeNode2 values into BSON-style binary through a BinaryWriter. Serialize
 * walks the same tree twice. CalculateSize goes first and stores on the nodes each container's
 * total byte length and each string's UTF-8 byte count. WriteToken then writes those stored values
 * back as length prefixes, so it depends on the sizing pass having just run on the same, unchanged
 * tree. DateTime values are converted according to the Kind setting, which starts as Utc.
 */
using System;
using System.Text;
using System.IO;
using System.Globalization;

    internal sealed class BsonWriter
    {
        private readonly System.IO.BinaryWriter writer;
        /// <summary>
        /// UTF-8 without a byte order mark, used both for counting and for encoding so the counted
        /// byte lengths match the bytes written.
        /// </summary>
        private readonly static Encoding encoding = new UTF8Encoding(false);
        /// <summary>
        /// Scratch array of 256 bytes, created on first use and then reused for every short string
        /// instead of allocating one per name or value.
        /// </summary>
        private byte[] buffer;
        /// <summary>
        /// Governs how DateTime values are converted before their ticks are written: Utc or Local
        /// converts, any other kind leaves the DateTime as given.
        /// </summary>
        private DateTimeKind dateTimeKind;
        public BsonWriter(BinaryWriter binaryWriter)
        {
            SetKind(DateTimeKind.Utc);
            this.writer = binaryWriter;
        }

        public DateTimeKind Kind() => dateTimeKind;
        public void SetKind(DateTimeKind value)
        {
            dateTimeKind = value;
        }

        public void Flush()
        {
            writer.Flush();
        }
        public void Close()
        {
            writer.Close();
        }

        public void Serialize(TreeNode2 value)
        {
            // Sizing must come first. It stores the depths and byte counts that WriteToken reads
            // back as prefixes, and without it stale or default lengths would be written.
            CalculateSize(value);
            WriteToken(value);
        }

        private void WriteToken(TreeNode2 value)
        {
            switch (value.Kind())
            {
                case Descriptor.Object:
                    {
                        DocumentCollection document = (DocumentCollection)value;
                        // Total document size computed by CalculateSize, covering this 4-byte
                        // prefix, every element and the trailing zero.
                        writer.Write(document.GetDepth());
                        foreach (DocumentItem element in document)
                        {
                            // Each element is written as its value's type byte, then its name as a
                            // zero-terminated string with no length prefix, then the value itself.
                            writer.Write((sbyte)element.GetSecondary().Kind());
                            TypedValueWrapper name = element.GetPrimary();
                            WriteString((string)name.GetValue(), name.GetPriority(), null);
                            WriteToken(element.GetSecondary());
                        }
                        // A zero byte ends the element list.
                        writer.Write((byte)0);
                    }
                    break;
                case Descriptor.Array:
                    {
                        ChildList array = (ChildList)value;
                        writer.Write(array.GetDepth());
                        // Array elements are keyed by position as decimal text, so the first three
                        // items are named "0", "1" and "2". The digit count passed along matches
                        // what CalculateSize counted for the same index.
                        ulong index = 0;
                        foreach (TreeNode2 item in array)
                        {
                            writer.Write((sbyte)item.Kind());
                            WriteString(index.ToString(CultureInfo.InvariantCulture), NumberMath.CountDigits(index), null);
                            WriteToken(item);
                            index++;
                        }
                        writer.Write((byte)0);
                    }
                    break;
                case Descriptor.Integer:
                    {
                        BoundValue i32 = (BoundValue)value;
                        // Convert.ToInt32 accepts any convertible boxed value and throws if it
                        // falls outside the 32-bit range.
                        writer.Write(Convert.ToInt32(i32.GetValue(), CultureInfo.InvariantCulture));
                    }
                    break;
                case Descriptor.Long:
                    {
                        BoundValue i64 = (BoundValue)value;
                        writer.Write(Convert.ToInt64(i64.GetValue(), CultureInfo.InvariantCulture));
                    }
                    break;
                case Descriptor.Number:
                    {
                        BoundValue dbl = (BoundValue)value;
                        writer.Write(Convert.ToDouble(dbl.GetValue(), CultureInfo.InvariantCulture));
                    }
                    break;
                case Descriptor.String:
                    {
                        TypedValueWrapper str = (TypedValueWrapper)value;
                        // Depth holds prefix, bytes and terminator, so subtracting 4 leaves the
                        // prefix value. For "ab" with a prefix the depth is 7, so 3 is written,
                        // then the two bytes and a zero.
                        WriteString((string)str.GetValue(), str.GetPriority(), str.GetDepth() - 4);
                    }
                    break;
                case Descriptor.Boolean:
                    // The boolean is written as true only when this node equals
                    // ChartBorder.Shadowed, and false for every other boolean node.
                    writer.Write(value == ChartBorder.Shadowed);
                    break;
                case Descriptor.Date:
                    {
                        var d = (BoundValue)value;

                        long ticks = 0;
                        object o = d.GetValue();
                        if (o is DateTime)
                        {
                            var dt = (DateTime)o;
                            // Utc converts to universal time and Local to local time; for any
                            // other Kind the DateTime keeps its own value and kind.
                            if (Kind() == DateTimeKind.Utc)
                            {
                                dt = dt.ToUniversalTime();
                            }
                            else if (Kind() == DateTimeKind.Local)
                            {
                                dt = dt.ToLocalTime();
                            }
                            ticks = DateTimeConverter.ToTicks(dt, false);
                        }
                        else
                        {
                            // A value that is not a DateTime is cast to DateTimeOffset, and its
                            // UTC time and offset are passed on separately.
                            var dto = (DateTimeOffset)d.GetValue();
                            ticks = DateTimeConverter.ToTicksWithOffset(dto.UtcDateTime, dto.Offset);
                        }

                        writer.Write(ticks);
                        break;
                    }
                case Descriptor.Binary:
                    {
                        BsonBinary binary = (BsonBinary)value;
                        byte[] data = (byte[])binary.GetValue();
                        // Layout is a 4-byte data length, the subtype, then the raw bytes,
                        // matching the 5 + length counted during sizing.
                        writer.Write(data.Length);
                        writer.Write(binary.GetBinaryType());
                        writer.Write(data);
                        break;
                    }
                case Descriptor.Oid:
                    {
                        byte[] data = (byte[])((BoundValue)value).GetValue();
                        // The identifier bytes are written as stored, while sizing counts 12 for
                        // them.
                        writer.Write(data);
                        break;
                    }
                case Descriptor.Regex:
                    {
                        PatternPair regex = (PatternPair)value;
                        // Both parts are written as zero-terminated strings with no length prefix,
                        // using the byte counts stored during sizing.
                        WriteString((string)regex.GetLeft().GetValue(), regex.GetLeft().GetPriority(), null);
                        WriteString((string)regex.GetRight().GetValue(), regex.GetRight().GetPriority(), null);
                        break;
                    }
                // Undefined and Null carry no payload; only the type byte written by the parent
                // marks them.
                case Descriptor.Undefined:
                case Descriptor.Null:
                    break;

                case Descriptor.Reference:
                case Descriptor.Code:
                case Descriptor.Symbol:
                case Descriptor.CodeWScope:
                case Descriptor.TimeStamp:
                default:
                    // Kinds with no encoding here are rejected, the same set that CalculateSize
                    // rejects.
                    throw new ArgumentOutOfRangeException("value", MessageFormatter.FormatWith(StringTable.Lookup(1354069596), CultureInfo.InvariantCulture, value.Kind()));
            }
        }
        /// <summary>
        /// Writes an optional 4-byte length prefix, the string's UTF-8 bytes and a zero terminator.
        /// A null christmas means no prefix, as for element names and regex parts.
        /// </summary>
        private void WriteString(string value, int byteCount, int? christmas)
        {
            if (christmas.HasValue)
            {
                writer.Write(christmas.Value);
            }
            WriteStringBytes(value, byteCount);
            writer.Write((byte)0);
        }
        /// <summary>
        /// byteCount must equal the UTF-8 length of value, because exactly that many bytes of the
        /// scratch buffer are written. Strings up to 256 bytes are encoded into the shared buffer,
        /// and longer ones into a fresh array. A null value writes nothing, though WriteString
        /// still adds the terminator.
        /// </summary>
        public void WriteStringBytes(string value, int byteCount)
        {
            if (value != null)
            {
                if (byteCount <= 256)
                {
                    if (buffer == null)
                    {
                        buffer = new byte[256];
                    }
                    encoding.GetBytes(value, 0, value.Length, buffer, 0);
                    writer.Write(buffer, 0, byteCount);
                }
                else
                {
                    byte[] bytes = encoding.GetBytes(value);
                    writer.Write(bytes);
                }
            }
        }

        /// <summary>
        /// Size of a zero-terminated string with no prefix: the bytes plus one terminator, so the
        /// index "10" costs 3.
        /// </summary>
        private int CalculateSize(int byteCount)
        {
            return byteCount + 1;
        }
        /// <summary>
        /// A prefixed string also carries a 4-byte length, so "ab" costs 5 + 2 = 7 with the prefix
        /// and 1 + 2 = 3 without it.
        /// </summary>
        private int CalculateSizeWithLength(int byteCount, bool christmas)
        {
            return (christmas ? 5 : 1) + byteCount;
        }

        /// <summary>
        /// Returns the byte size of a value's payload, not counting its type byte or name, and
        /// caches sizes on container, string, binary and regex nodes for WriteToken to read.
        /// </summary>
        private int CalculateSize(TreeNode2 value)
        {
            switch (value.Kind())
            {
                case Descriptor.Object:
                    {
                        int length = 0;
                        DocumentCollection document = (DocumentCollection)value;
                        // Four bytes for the document's own length prefix.
                        length += 4;
                        foreach (DocumentItem element in document)
                        {
                            // One type byte per element, then the sizes of its name and value. The
                            // name is sized as a string node, which also stores the byte count
                            // used when writing it.
                            length += 1;
                            length += CalculateSize(element.GetPrimary());
                            length += CalculateSize(element.GetSecondary());
                        }
                        // The trailing zero terminator, so an empty document sizes to 5.
                        length++;
                        document.SetDepth(length);
                        return length;
                    }
                case Descriptor.Array:
                    {
                        ChildList array = (ChildList)value;
                        int length = 4;
                        ulong index = 0;
                        foreach (TreeNode2 item in array)
                        {
                            length++;
                            // Matches the decimal key WriteToken emits for this index: its digits
                            // plus a terminator.
                            length += CalculateSize(NumberMath.CountDigits(index));
                            length += CalculateSize(item);
                            index++;
                        }
                        length++;
                        array.SetDepth(length);
                        return array.GetDepth();
                    }
                case Descriptor.Integer:
                    return 4;
                case Descriptor.Long:
                    return 8;
                case Descriptor.Number:
                    return 8;
                case Descriptor.String:
                    {
                        TypedValueWrapper str = (TypedValueWrapper)value;
                        string ch = (string)str.GetValue();
                        // A null string counts as zero bytes.
                        str.SetPriority((ch == null ? 0 : encoding.GetByteCount(ch)));
                        // GetIgnoreCase decides whether the 4-byte length prefix is counted in for
                        // this string.
                        str.SetDepth(CalculateSizeWithLength(str.GetPriority(), str.GetIgnoreCase()));
                        return str.GetDepth();
                    }
                case Descriptor.Boolean:
                    return 1;
                case Descriptor.Undefined:
                case Descriptor.Null:
                    return 0;
                case Descriptor.Date:
                    return 8;
                case Descriptor.Binary:
                    {
                        BsonBinary binary = (BsonBinary)value;
                        byte[] data = (byte[])binary.GetValue();
                        // A 4-byte length plus one subtype byte plus the data.
                        binary.SetDepth(5 + data.Length);
                        return binary.GetDepth();
                    }
                case Descriptor.Oid:
                    return 12;
                case Descriptor.Regex:
                    {
                        PatternPair regex = (PatternPair)value;
                        int length = 0;
                        length += CalculateSize(regex.GetLeft());
                        length += CalculateSize(regex.GetRight());
                        // Sum of both parts as sized by the string case, which also stores the
                        // byte counts WriteToken uses for them.
                        regex.SetDepth(length);
                        return regex.GetDepth();
                    }
                case Descriptor.Reference:
                case Descriptor.Code:
                case Descriptor.Symbol:
                case Descriptor.CodeWScope:
                case Descriptor.TimeStamp:
                default:
                    throw new ArgumentOutOfRangeException("document", MessageFormatter.FormatWith(StringTable.Lookup(1354069596), CultureInfo.InvariantCulture, value.Kind()));
            }
        }
    }
