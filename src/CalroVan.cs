using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Runtime.CompilerServices;
using Rectangle = System.Drawing.Rectangle;

internal static class ResourceLookup
{
    private static System.Resources.ResourceManager resourceManager;
    private static readonly Type markerType = typeof(ResourceMarker);

    private static System.Resources.ResourceManager GetResourceManager()
    {
        System.Resources.ResourceManager resources = ResourceLookup.resourceManager;
        if (resources == null)
        {
            resources = new System.Resources.ResourceManager(ResourceLookup.GetMarkerType());
            ResourceLookup.resourceManager = resources;
        }
        return resources;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private static bool JoinArguments()
    {
        return false;
    }

    internal static string GetString2(string text, string a)
    {
        string result = null;
        try
        {
            var format = ResourceLookup.GetResourceManager().GetString(text);
            result      = format;
        }
        catch (System.Resources.MissingManifestResourceException)
        {
        }
        if (a != null && text.Equals(result, StringComparison.Ordinal))
        {
            return a;
        }
        return result;
    }

    internal static string FormatArray(string text, object[] args)
    {
        if (args != null)
        {
            if (ResourceLookup.JoinArguments())
            {
                return text + string.Join(StringTable.Lookup(1354043780), args);
            }
            return string.Format(text, args);
        }
        return text;
    }

    internal static string FormatOne(string text, object arg)
    {
        if (ResourceLookup.JoinArguments())
        {
            var sep  = StringTable.Lookup(1354043780);
            var args = new object[2];
            args[0] = text;
            args[1] = arg;
            return string.Join(sep, args);
        }
        return string.Format(text, arg);
    }

    internal static string FormatTwo(string text, object arg1, object arg2)
    {
        if (ResourceLookup.JoinArguments())
        {
            var sep  = StringTable.Lookup(1354043780);
            var args = new object[3];
            args[0] = text;
            args[1] = arg1;
            args[2] = arg2;
            return string.Join(sep, args);
        }
        return string.Format(text, arg1, arg2);
    }

    internal static string FormatThree(string text, object arg1, object arg2, object arg3)
    {
        if (ResourceLookup.JoinArguments())
        {
            var sep  = StringTable.Lookup(1354043780);
            var args = new object[4];
            args[0] = text;
            args[1] = arg1;
            args[2] = arg2;
            args[3] = arg3;
            return string.Join(sep, args);
        }
        return string.Format(text, arg1, arg2, arg3);
    }

    internal static Type GetMarkerType()
    {
        return ResourceLookup.markerType;
    }

    internal static string GetDefaultMessage()
    {
        return ResourceLookup.GetString2(StringTable.Lookup(1353988139), null);
    }
}

[GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
[DebuggerNonUserCode]
internal sealed class LocalizedStrings
{
    private static System.Resources.ResourceManager resourceManager;
    private static CultureInfo culture;

    internal static System.Resources.ResourceManager GetResourceManager()
    {
        if (LocalizedStrings.resourceManager == null)
        {
            LocalizedStrings.resourceManager = new System.Resources.ResourceManager(StringTable.Lookup(1353985751), typeof(LocalizedStrings).Assembly);
        }
        return LocalizedStrings.resourceManager;
    }

    internal static CultureInfo GetCulture()
    {
        return LocalizedStrings.culture;
    }

    internal static void SetCulture(CultureInfo value)
    {
        LocalizedStrings.culture = value;
    }

    internal static string LocalizedText001()
    {
        return LocalizedStrings.GetResourceManager().GetString(StringTable.Lookup(1353985738), LocalizedStrings.culture);
    }

    internal static string LocalizedText002()
    {
        return LocalizedStrings.GetResourceManager().GetString(StringTable.Lookup(1353985713), LocalizedStrings.culture);
    }

    internal static string LocalizedText003()
    {
        return LocalizedStrings.GetResourceManager().GetString(StringTable.Lookup(1353985676), LocalizedStrings.culture);
    }

    internal static string LocalizedText004()
    {
        return LocalizedStrings.GetResourceManager().GetString(StringTable.Lookup(1353985655), LocalizedStrings.culture);
    }

    internal static string LocalizedText005()
    {
        return LocalizedStrings.GetResourceManager().GetString(StringTable.Lookup(1353985622), LocalizedStrings.culture);
    }

    internal static string LocalizedText006()
    {
        return LocalizedStrings.GetResourceManager().GetString(StringTable.Lookup(1353985581), LocalizedStrings.culture);
    }

    internal static string LocalizedText007()
    {
        return LocalizedStrings.GetResourceManager().GetString(StringTable.Lookup(1353986047), LocalizedStrings.culture);
    }

    internal static string LocalizedText008()
    {
        return LocalizedStrings.GetResourceManager().GetString(StringTable.Lookup(1353985997), LocalizedStrings.culture);
    }

    internal static string LocalizedText009()
    {
        return LocalizedStrings.GetResourceManager().GetString(StringTable.Lookup(1353985959), LocalizedStrings.culture);
    }

    internal static string LocalizedText010()
    {
        return LocalizedStrings.GetResourceManager().GetString(StringTable.Lookup(1353985904), LocalizedStrings.culture);
    }

    internal static string LocalizedText011()
    {
        return LocalizedStrings.GetResourceManager().GetString(StringTable.Lookup(1353985866), LocalizedStrings.culture);
    }

    internal static string LocalizedText012()
    {
        return LocalizedStrings.GetResourceManager().GetString(StringTable.Lookup(1353985826), LocalizedStrings.culture);
    }

    internal static string LocalizedText013()
    {
        return LocalizedStrings.GetResourceManager().GetString(StringTable.Lookup(1353985265), LocalizedStrings.culture);
    }

    internal static string LocalizedText014()
    {
        return LocalizedStrings.GetResourceManager().GetString(StringTable.Lookup(1353985227), LocalizedStrings.culture);
    }

    internal static string LocalizedText015()
    {
        return LocalizedStrings.GetResourceManager().GetString(StringTable.Lookup(1353985186), LocalizedStrings.culture);
    }

    internal static string LocalizedText016()
    {
        return LocalizedStrings.GetResourceManager().GetString(StringTable.Lookup(1353985139), LocalizedStrings.culture);
    }

    internal static string LocalizedText017()
    {
        return LocalizedStrings.GetResourceManager().GetString(StringTable.Lookup(1353985097), LocalizedStrings.culture);
    }

    internal static string LocalizedText018()
    {
        return LocalizedStrings.GetResourceManager().GetString(StringTable.Lookup(1353985059), LocalizedStrings.culture);
    }

    internal static string LocalizedText019()
    {
        return LocalizedStrings.GetResourceManager().GetString(StringTable.Lookup(1353985519), LocalizedStrings.culture);
    }

    internal static string LocalizedText020()
    {
        return LocalizedStrings.GetResourceManager().GetString(StringTable.Lookup(1353985471), LocalizedStrings.culture);
    }

    internal static string LocalizedText021()
    {
        return LocalizedStrings.GetResourceManager().GetString(StringTable.Lookup(1353985422), LocalizedStrings.culture);
    }

    internal static string LocalizedText022()
    {
        return LocalizedStrings.GetResourceManager().GetString(StringTable.Lookup(1353985374), LocalizedStrings.culture);
    }

    internal static string LocalizedText023()
    {
        return LocalizedStrings.GetResourceManager().GetString(StringTable.Lookup(1353985324), LocalizedStrings.culture);
    }

    internal static string LocalizedText024()
    {
        return LocalizedStrings.GetResourceManager().GetString(StringTable.Lookup(1353984767), LocalizedStrings.culture);
    }

    internal static string LocalizedText025()
    {
        return LocalizedStrings.GetResourceManager().GetString(StringTable.Lookup(1353984719), LocalizedStrings.culture);
    }

    internal static string LocalizedText026()
    {
        return LocalizedStrings.GetResourceManager().GetString(StringTable.Lookup(1353984666), LocalizedStrings.culture);
    }

    internal static string LocalizedText027()
    {
        return LocalizedStrings.GetResourceManager().GetString(StringTable.Lookup(1353984617), LocalizedStrings.culture);
    }

    internal static string LocalizedText028()
    {
        return LocalizedStrings.GetResourceManager().GetString(StringTable.Lookup(1353984575), LocalizedStrings.culture);
    }

    internal static string LocalizedText029()
    {
        return LocalizedStrings.GetResourceManager().GetString(StringTable.Lookup(1353984531), LocalizedStrings.culture);
    }

    internal static string LocalizedText030()
    {
        return LocalizedStrings.GetResourceManager().GetString(StringTable.Lookup(1353985002), LocalizedStrings.culture);
    }

    internal static string LocalizedText031()
    {
        return LocalizedStrings.GetResourceManager().GetString(StringTable.Lookup(1353984953), LocalizedStrings.culture);
    }

    internal static string LocalizedText032()
    {
        return LocalizedStrings.GetResourceManager().GetString(StringTable.Lookup(1353984903), LocalizedStrings.culture);
    }

    internal static string LocalizedText033()
    {
        return LocalizedStrings.GetResourceManager().GetString(StringTable.Lookup(1353984857), LocalizedStrings.culture);
    }

    internal static string LocalizedText034()
    {
        return LocalizedStrings.GetResourceManager().GetString(StringTable.Lookup(1353984816), LocalizedStrings.culture);
    }

    internal static string LocalizedText035()
    {
        return LocalizedStrings.GetResourceManager().GetString(StringTable.Lookup(1353984777), LocalizedStrings.culture);
    }

    internal static string LocalizedText036()
    {
        return LocalizedStrings.GetResourceManager().GetString(StringTable.Lookup(1353984224), LocalizedStrings.culture);
    }

    internal static string LocalizedText037()
    {
        return LocalizedStrings.GetResourceManager().GetString(StringTable.Lookup(1353984193), LocalizedStrings.culture);
    }

    internal static string LocalizedText038()
    {
        return LocalizedStrings.GetResourceManager().GetString(StringTable.Lookup(1353984157), LocalizedStrings.culture);
    }

    internal static string LocalizedText039()
    {
        return LocalizedStrings.GetResourceManager().GetString(StringTable.Lookup(1353984120), LocalizedStrings.culture);
    }

    internal static string LocalizedText040()
    {
        return LocalizedStrings.GetResourceManager().GetString(StringTable.Lookup(1353984091), LocalizedStrings.culture);
    }

    internal static string LocalizedText041()
    {
        return LocalizedStrings.GetResourceManager().GetString(StringTable.Lookup(1353984041), LocalizedStrings.culture);
    }

    internal static string LocalizedText042()
    {
        return LocalizedStrings.GetResourceManager().GetString(StringTable.Lookup(1353984509), LocalizedStrings.culture);
    }

    internal static string LocalizedText043()
    {
        return LocalizedStrings.GetResourceManager().GetString(StringTable.Lookup(1353984470), LocalizedStrings.culture);
    }

    internal static string LocalizedText044()
    {
        return LocalizedStrings.GetResourceManager().GetString(StringTable.Lookup(1353984417), LocalizedStrings.culture);
    }

    internal static string LocalizedText045()
    {
        return LocalizedStrings.GetResourceManager().GetString(StringTable.Lookup(1353984362), LocalizedStrings.culture);
    }

    internal static string LocalizedText046()
    {
        return LocalizedStrings.GetResourceManager().GetString(StringTable.Lookup(1353984315), LocalizedStrings.culture);
    }

    internal static string LocalizedText047()
    {
        return LocalizedStrings.GetResourceManager().GetString(StringTable.Lookup(1353984261), LocalizedStrings.culture);
    }

    internal static string LocalizedText048()
    {
        return LocalizedStrings.GetResourceManager().GetString(StringTable.Lookup(1353995995), LocalizedStrings.culture);
    }

    internal static string LocalizedText049()
    {
        return LocalizedStrings.GetResourceManager().GetString(StringTable.Lookup(1353995947), LocalizedStrings.culture);
    }

    internal static string LocalizedText050()
    {
        return LocalizedStrings.GetResourceManager().GetString(StringTable.Lookup(1353995889), LocalizedStrings.culture);
    }

    internal static string LocalizedText051()
    {
        return LocalizedStrings.GetResourceManager().GetString(StringTable.Lookup(1353995850), LocalizedStrings.culture);
    }

    internal static string LocalizedText052()
    {
        return LocalizedStrings.GetResourceManager().GetString(StringTable.Lookup(1353995805), LocalizedStrings.culture);
    }

    internal static string LocalizedText053()
    {
        return LocalizedStrings.GetResourceManager().GetString(StringTable.Lookup(1353996264), LocalizedStrings.culture);
    }

    internal static string LocalizedText054()
    {
        return LocalizedStrings.GetResourceManager().GetString(StringTable.Lookup(1353996236), LocalizedStrings.culture);
    }

    internal static string LocalizedText055()
    {
        return LocalizedStrings.GetResourceManager().GetString(StringTable.Lookup(1353996194), LocalizedStrings.culture);
    }

    internal static string LocalizedText056()
    {
        return LocalizedStrings.GetResourceManager().GetString(StringTable.Lookup(1353996150), LocalizedStrings.culture);
    }

    internal static string LocalizedText057()
    {
        return LocalizedStrings.GetResourceManager().GetString(StringTable.Lookup(1353996104), LocalizedStrings.culture);
    }

    internal static string LocalizedText058()
    {
        return LocalizedStrings.GetResourceManager().GetString(StringTable.Lookup(1353996061), LocalizedStrings.culture);
    }

    internal static string LocalizedText059()
    {
        return LocalizedStrings.GetResourceManager().GetString(StringTable.Lookup(1353995504), LocalizedStrings.culture);
    }

    internal static string LocalizedText060()
    {
        return LocalizedStrings.GetResourceManager().GetString(StringTable.Lookup(1353995460), LocalizedStrings.culture);
    }

    internal static string LocalizedText061()
    {
        return LocalizedStrings.GetResourceManager().GetString(StringTable.Lookup(1353995422), LocalizedStrings.culture);
    }

    internal static string LocalizedText062()
    {
        return LocalizedStrings.GetResourceManager().GetString(StringTable.Lookup(1353995371), LocalizedStrings.culture);
    }

    internal static string LocalizedText063()
    {
        return LocalizedStrings.GetResourceManager().GetString(StringTable.Lookup(1353995322), LocalizedStrings.culture);
    }

    internal static string LocalizedText064()
    {
        return LocalizedStrings.GetResourceManager().GetString(StringTable.Lookup(1353995275), LocalizedStrings.culture);
    }

    internal static string LocalizedText065()
    {
        return LocalizedStrings.GetResourceManager().GetString(StringTable.Lookup(1353995736), LocalizedStrings.culture);
    }

    internal static string LocalizedText066()
    {
        return LocalizedStrings.GetResourceManager().GetString(StringTable.Lookup(1353995707), LocalizedStrings.culture);
    }

    internal static string LocalizedText067()
    {
        return LocalizedStrings.GetResourceManager().GetString(StringTable.Lookup(1353995661), LocalizedStrings.culture);
    }

    internal static string LocalizedText068()
    {
        return LocalizedStrings.GetResourceManager().GetString(StringTable.Lookup(1353995623), LocalizedStrings.culture);
    }

    internal static string LocalizedText069()
    {
        return LocalizedStrings.GetResourceManager().GetString(StringTable.Lookup(1353995573), LocalizedStrings.culture);
    }

    internal static string LocalizedText070()
    {
        return LocalizedStrings.GetResourceManager().GetString(StringTable.Lookup(1353995535), LocalizedStrings.culture);
    }

    internal static string LocalizedText071()
    {
        return LocalizedStrings.GetResourceManager().GetString(StringTable.Lookup(1353994976), LocalizedStrings.culture);
    }

    internal static string LocalizedText072()
    {
        return LocalizedStrings.GetResourceManager().GetString(StringTable.Lookup(1353994927), LocalizedStrings.culture);
    }

    internal static string LocalizedText073()
    {
        return LocalizedStrings.GetResourceManager().GetString(StringTable.Lookup(1353994876), LocalizedStrings.culture);
    }

    internal static string LocalizedText074()
    {
        return LocalizedStrings.GetResourceManager().GetString(StringTable.Lookup(1353994827), LocalizedStrings.culture);
    }

    internal static string LocalizedText075()
    {
        return LocalizedStrings.GetResourceManager().GetString(StringTable.Lookup(1353994783), LocalizedStrings.culture);
    }

    internal static string LocalizedText076()
    {
        return LocalizedStrings.GetResourceManager().GetString(StringTable.Lookup(1353995249), LocalizedStrings.culture);
    }

    internal static string LocalizedText077()
    {
        return LocalizedStrings.GetResourceManager().GetString(StringTable.Lookup(1353995218), LocalizedStrings.culture);
    }

    internal static string LocalizedText078()
    {
        return LocalizedStrings.GetResourceManager().GetString(StringTable.Lookup(1353995187), LocalizedStrings.culture);
    }

    internal static string LocalizedText079()
    {
        return LocalizedStrings.GetResourceManager().GetString(StringTable.Lookup(1353995158), LocalizedStrings.culture);
    }

    internal static string LocalizedText080()
    {
        return LocalizedStrings.GetResourceManager().GetString(StringTable.Lookup(1353995138), LocalizedStrings.culture);
    }
}

public class BinaryPacketWriter : IDisposable
{
    private readonly bool writeLength;
    private readonly byte[] buffer;
    private readonly MemoryStream stream;
    private bool littleEndian;
    private bool disposed;

    public BinaryPacketWriter(bool includeLength = true, bool isLittleEndian = true)
    {
        buffer = ArrayPool<byte>.Instance().Rent(16);
        stream = MemoryStreamFactory.GetInstance().GetStream();
        writeLength = includeLength;
        SetLittleEndian(isLittleEndian);
        if (writeLength)
        {
            WriteInt32(0);
        }
    }

    public BinaryPacketWriter(short category, bool includeLength = true, bool isLittleEndian = true)
    {
        buffer = ArrayPool<byte>.Instance().Rent(16);
        stream = MemoryStreamFactory.GetInstance().GetStream();
        writeLength = includeLength;
        SetLittleEndian(isLittleEndian);
        if (writeLength)
        {
            WriteInt32(0);
        }
        WriteInt16(category);
    }

    public BinaryPacketWriter(Enum category, bool includeLength = true, bool isLittleEndian = true)
    {
        buffer = ArrayPool<byte>.Instance().Rent(16);
        stream = MemoryStreamFactory.GetInstance().GetStream();
        writeLength = includeLength;
        SetLittleEndian(isLittleEndian);
        if (writeLength)
        {
            WriteInt32(0);
        }
        WriteEnumAsInt16(category);
    }

    public long GetLength()
    {
        BinaryPacketWriter x = this;
        long result  = x.stream.Length;
        return result;
    }

    public long GetPosition()
    {
        BinaryPacketWriter x = this;
        long result  = x.stream.Position;
        return result;
    }

    public bool IsLittleEndian()
    {
        BinaryPacketWriter x = this;
        bool result  = x.littleEndian;
        return result;
    }

    private void SetLittleEndian(bool value)
    {
        this.littleEndian = value;
    }

    public bool IsDisposed()
    {
        BinaryPacketWriter x = this;
        bool result  = x.disposed;
        return result;
    }

    private void SetDisposed(bool value)
    {
        this.disposed = value;
    }

    public byte WriteByte(byte num)
    {
        ThrowIfDisposed();
        stream.WriteByte(num);
        return num;
    }

    public long WriteLongAsByte(long num)
    {
        ThrowIfDisposed();
        stream.WriteByte((byte)num);
        return num;
    }

    public void WriteEnumAsByte(Enum category)
    {
        ThrowIfDisposed();
        stream.WriteByte(Convert.ToByte(category));
    }

    public sbyte WriteSByte(sbyte num)
    {
        ThrowIfDisposed();
        stream.WriteByte((byte)num);
        return num;
    }

    public long WriteByteFromLong(long num)
    {
        ThrowIfDisposed();
        stream.WriteByte((byte)num);
        return num;
    }

    public bool WriteBool(bool input)
    {
        ThrowIfDisposed();
        stream.WriteByte(input ? (byte)1 : (byte)0);
        return input;
    }

    public short WriteInt16(short value)
    {
        ThrowIfDisposed();
        buffer[0] = (byte)value;
        buffer[1] = (byte)((uint)value >> 8);
        stream.Write(buffer, 0, 2);
        return value;
    }

    public ushort WriteUInt16(ushort value)
    {
        ThrowIfDisposed();
        buffer[0] = (byte) value;
        buffer[1] = (byte) ((uint) value >> 8);
        stream.Write(buffer, 0, 2);
        return value;
    }

    public long WriteInt16FromLong(long value)
    {
        ThrowIfDisposed();
        buffer[0] = (byte)value;
        buffer[1] = (byte)((uint)value >> 8);
        stream.Write(buffer, 0, 2);
        return value;
    }

    public ulong WriteUInt16FromUInt64(ulong value)
    {
        ThrowIfDisposed();
        buffer[0] = (byte)value;
        buffer[1] = (byte)((uint)value >> 8);
        stream.Write(buffer, 0, 2);
        return value;
    }

    public double WriteDoubleAsInt16(double value)
    {
        ThrowIfDisposed();
        buffer[0] = (byte)(short)value;
        buffer[1] = (byte)((short)value >> 8);
        stream.Write(buffer, 0, 2);
        return value;
    }

    public void WriteEnumAsInt16(Enum category)
    {
        WriteInt16(Convert.ToInt16(category));
    }

    public int WriteInt32(int value)
    {
        ThrowIfDisposed();
        buffer[0] = (byte)value;
        buffer[1] = (byte)((uint)value >> 8);
        buffer[2] = (byte)((uint)value >> 16);
        buffer[3] = (byte)((uint)value >> 24);
        stream.Write(buffer, 0, 4);
        return value;
    }

    public uint WriteUInt32(uint value)
    {
        ThrowIfDisposed();
        buffer[0] = (byte)value;
        buffer[1] = (byte)(value >> 8);
        buffer[2] = (byte)(value >> 16);
        buffer[3] = (byte)(value >> 24);
        stream.Write(buffer, 0, 4);
        return value;
    }

    public long WriteInt64AsInt32(long value)
    {
        ThrowIfDisposed();
        buffer[0] = (byte)value;
        buffer[1] = (byte)((uint)value >> 8);
        buffer[2] = (byte)((uint)value >> 16);
        buffer[3] = (byte)((uint)value >> 24);
        stream.Write(buffer, 0, 4);
        return value;
    }

    public ulong WriteUInt64AsUInt32(ulong value)
    {
        ThrowIfDisposed();
        buffer[0] = (byte)value;
        buffer[1] = (byte)((uint)value >> 8);
        buffer[2] = (byte)((uint)value >> 16);
        buffer[3] = (byte)((uint)value >> 24);
        stream.Write(buffer, 0, 4);
        return value;
    }

    public double WriteDoubleAsInt32(double value)
    {
        ThrowIfDisposed();
        buffer[0] = (byte)(int)value;
        buffer[1] = (byte)((int)value >> 8);
        buffer[2] = (byte)((int)value >> 16);
        buffer[3] = (byte)((int)value >> 24);
        stream.Write(buffer, 0, 4);
        return value;
    }

    public void WriteEnumAsInt32(Enum category)
    {
        WriteInt32(Convert.ToInt32(category));
    }

    public TimeSpan WriteTimeSpan(TimeSpan category)
    {
        ThrowIfDisposed();
        var num  = (int) category.TotalMilliseconds;
        buffer[0] = (byte) num;
        buffer[1] = (byte) ((uint) num >> 8);
        buffer[2] = (byte) ((uint) num >> 16);
        buffer[3] = (byte) ((uint) num >> 24);
        stream.Write(buffer, 0, 4);
        return category;
    }

    public int WriteTimeSpanDifference(TimeSpan position1, TimeSpan position2)
    {
        ThrowIfDisposed();
        int num;
        if (position1 < position2)
        {
            var span = position2 - position1;
            num      = (int) span.TotalMilliseconds;
        }
        else
        {
            var span = position1 - position2;
            num = (int) span.TotalMilliseconds;
        }
        buffer[0] = (byte) (position1 < position2 ? 1 : 0);
        buffer[1] = (byte) num;
        buffer[2] = (byte) ((uint) num >> 8);
        buffer[3] = (byte) ((uint) num >> 16);
        buffer[4] = (byte) ((uint) num >> 24);
        stream.Write(buffer, 0, 5);
        return num;
    }

    public void WriteEnumAsInt64(Enum category)
    {
        WriteInt64(Convert.ToInt64(category));
    }

    public long WriteInt64(long value)
    {
        ThrowIfDisposed();
        buffer[0] = (byte)value;
        buffer[1] = (byte)((ulong)value >> 8);
        buffer[2] = (byte)((ulong)value >> 16);
        buffer[3] = (byte)((ulong)value >> 24);
        buffer[4] = (byte)((ulong)value >> 32);
        buffer[5] = (byte)((ulong)value >> 40);
        buffer[6] = (byte)((ulong)value >> 48);
        buffer[7] = (byte)((ulong)value >> 56);
        stream.Write(buffer, 0, 8);
        return value;
    }

    public ulong WriteUInt64(ulong value)
    {
        ThrowIfDisposed();
        buffer[0] = (byte)value;
        buffer[1] = (byte)(value >> 8);
        buffer[2] = (byte)(value >> 16);
        buffer[3] = (byte)(value >> 24);
        buffer[4] = (byte)(value >> 32);
        buffer[5] = (byte)(value >> 40);
        buffer[6] = (byte)(value >> 48);
        buffer[7] = (byte)(value >> 56);
        stream.Write(buffer, 0, 8);
        return value;
    }

    public void WriteDateTime(DateTime number)
    {
        ThrowIfDisposed();
        var num  = number.ToFileTime();
        buffer[0] = (byte) num;
        buffer[1] = (byte) ((ulong) num >> 8);
        buffer[2] = (byte) ((ulong) num >> 16);
        buffer[3] = (byte) ((ulong) num >> 24);
        buffer[4] = (byte) ((ulong) num >> 32);
        buffer[5] = (byte) ((ulong) num >> 40);
        buffer[6] = (byte) ((ulong) num >> 48);
        buffer[7] = (byte) ((ulong) num >> 56);
        stream.Write(buffer, 0, 8);
    }

    public void WriteDateTimeOffset(DateTimeOffset number)
    {
        ThrowIfDisposed();
        var num  = number.ToFileTime();
        buffer[0] = (byte) num;
        buffer[1] = (byte) ((ulong) num >> 8);
        buffer[2] = (byte) ((ulong) num >> 16);
        buffer[3] = (byte) ((ulong) num >> 24);
        buffer[4] = (byte) ((ulong) num >> 32);
        buffer[5] = (byte) ((ulong) num >> 40);
        buffer[6] = (byte) ((ulong) num >> 48);
        buffer[7] = (byte) ((ulong) num >> 56);
        stream.Write(buffer, 0, 8);
    }

    public Uuid128 WriteBlock16(Uuid128 category)
    {
        ThrowIfDisposed();
        buffer[0] = (byte)category.Part0();
        buffer[1] = (byte)(category.Part0() >> 8);
        buffer[2] = (byte)(category.Part0() >> 16);
        buffer[3] = (byte)(category.Part0() >> 24);
        buffer[4] = (byte)category.Part1();
        buffer[5] = (byte)(category.Part1() >> 8);
        buffer[6] = (byte)(category.Part1() >> 16);
        buffer[7] = (byte)(category.Part1() >> 24);
        buffer[8] = (byte)category.Part2();
        buffer[9] = (byte)(category.Part2() >> 8);
        buffer[10] = (byte)(category.Part2() >> 16);
        buffer[11] = (byte)(category.Part2() >> 24);
        buffer[12] = (byte)category.Part3();
        buffer[13] = (byte)(category.Part3() >> 8);
        buffer[14] = (byte)(category.Part3() >> 16);
        buffer[15] = (byte)(category.Part3() >> 24);
        stream.Write(buffer, 0, 16);
        return category;
    }

    public Guid WriteGuid(Guid id)
    {
        ThrowIfDisposed();
        stream.Write(id.ToByteArray(), 0, 16);
        return id;
    }

    public void WritePadding(int num)
    {
        ThrowIfDisposed();
        if (num <= 0) throw new ArgumentOutOfRangeException(StringTable.Lookup(1354055221), num, StringTable.Lookup(1354055208));

        while (num-- > 0) stream.WriteByte(0);
    }

    public void WriteBytes(byte[] bytes)
    {
        ThrowIfDisposed();
        if (bytes == null) throw new ArgumentNullException(StringTable.Lookup(1354055669), StringTable.Lookup(1354052700));

        stream.Write(bytes, 0, bytes.Length);
    }

    public void WriteRectangle(Rectangle rectangle)
    {
        ThrowIfDisposed();
        WriteInt32(rectangle.Left);
        WriteInt32(rectangle.Top);
        WriteInt32(rectangle.Right);
        WriteInt32(rectangle.Bottom);
    }

    public void WriteString(string text)
    {
        ThrowIfDisposed();
        if (text == null) throw new ArgumentNullException(StringTable.Lookup(1354055656), StringTable.Lookup(1354052700));

        WriteInt16((short)text.Length);
        var num   = 0;
        var count = 0;
        while (true)
        {
            if (count == 16)
            {
                stream.Write(buffer, 0, 16);
                count = 0;
            }

            if (num == text.Length)
            {
                if (count == 0) break;

                stream.Write(buffer, 0, count);
                return;
            }
            buffer[count] = (byte)text[num];
            num++;
            count++;
        }
    }

    public void WriteFixedString(string category, int divider)
    {
        ThrowIfDisposed();
        if (category == null) throw new ArgumentNullException(StringTable.Lookup(1354055651), StringTable.Lookup(1354052700));

        if (divider <= 0)
            throw new ArgumentOutOfRangeException(StringTable.Lookup(1354055638), divider, StringTable.Lookup(1354051873));

        if (category.Length > divider - 1)
            throw new ArgumentException(StringTable.Lookup(1354055625));

        var num   = 0;
        var count = 0;

        while (true)
        {
            if (count == 16)
            {
                stream.Write(buffer, 0, 16);
                count = 0;
            }

            if (num == divider)
            {
                if (count == 0) break;

                stream.Write(buffer, 0, count);
                return;
            }

            buffer[count] = (byte)(num < category.Length ? category[num] : 0);

            num++;
            count++;
        }
    }

    public void WriteByteAt(long location, byte data)
    {
        var position = stream.Position;
        stream.Position = location;
        WriteByte(data);
        stream.Position = position;
    }

    public void WriteInt32At(long location, int data)
    {
        var position = stream.Position;
        stream.Position = location;
        WriteInt32(data);
        stream.Position = position;
    }

    public void WriteSByteAt(long location, sbyte data)
    {
        var position = stream.Position;
        stream.Position = location;
        WriteSByte(data);
        stream.Position = position;
    }

    public void WriteIntAsByteAt(long location, int data)
    {
        var position = stream.Position;
        stream.Position = location;
        WriteByteFromLong(data);
        stream.Position = position;
    }

    public void WriteBytesAt(long location, byte[] data)
    {
        var position = stream.Position;
        stream.Position = location;
        WriteBytes(data);
        stream.Position = position;
    }

    public void WriteBoolAt(long location, bool data)
    {
        var position = stream.Position;
        stream.Position = location;
        WriteBool(data);
        stream.Position = position;
    }

    public void WriteIntAsBoolAt(long location, int data)
    {
        var position = stream.Position;
        stream.Position = location;
        WriteBool(data != 0);
        stream.Position = position;
    }

    public void WriteInt16At(long location, short data)
    {
        var position = stream.Position;
        stream.Position = location;
        WriteInt16(data);
        stream.Position = position;
    }

    public void WriteInt64At(long location, long data)
    {
        var position = stream.Position;
        stream.Position = location;
        WriteInt64(data);
        stream.Position = position;
    }

    public void WriteUInt16At(long location, ushort data)
    {
        var position = stream.Position;
        stream.Position = location;
        WriteUInt16(data);
        stream.Position = position;
    }

    public void WriteIntAsInt16At(long location, int data)
    {
        var position = stream.Position;
        stream.Position = location;
        WriteInt16FromLong(data);
        stream.Position = position;
    }

    public void WriteInt64AsInt32At(long location, long data)
    {
        var position = stream.Position;
        stream.Position = location;
        WriteInt64AsInt32(data);
        stream.Position = position;
    }

    public void WriteUInt64At(long location, ulong data)
    {
        var position = stream.Position;
        stream.Position = location;
        WriteUInt64AsUInt32(data);
        stream.Position = position;
    }

    public void WriteInt64AsInt64At(long location, long data)
    {
        var position = stream.Position;
        stream.Position = location;
        WriteInt64(data);
        stream.Position = position;
    }

    public void WriteUInt64ValueAt(long location, ulong data)
    {
        var position = stream.Position;
        stream.Position = location;
        WriteUInt64(data);
        stream.Position = position;
    }

    public void WriteStringAt(long location, string data)
    {
        var position = stream.Position;
        stream.Position = location;
        WriteString(data);
        stream.Position = position;
    }

    public ArraySegment<byte> ToArraySegment()
    {
        ThrowIfDisposed();
        if (writeLength) WriteInt64AsInt32At(0L, GetLength() - 4L);
        var array = ArrayPool<byte>.Instance().Rent((int)GetLength());
        stream.Position = 0L;
        stream.Read(array, 0, (int)GetLength());
        return new ArraySegment<byte>(array, 0, (int)GetLength());
    }

    private void ThrowIfDisposed()
    {
        if (IsDisposed()) throw new ObjectDisposedException(GetType().FullName);
    }

    public void Dispose()
    {
        if (IsDisposed()) return;

        stream.Dispose();
        SetDisposed(true);
        ArrayPool<byte>.Instance().Return(buffer, false);
    }
}
