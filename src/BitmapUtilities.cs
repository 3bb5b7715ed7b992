/*
 * Extension methods turn an ArgbColor into hue, saturation and value fractions, change one of them
 * and rebuild the colour with ArgbColor.FromHsv. Others pack or print the channels, or find a
 * NamedColors static field whose value matches by reflection. EnumFlagMap keeps a set of (int
 * code, Enum value) pairs as dictionary keys, and its shared instance answers true to every
 * HasFlag query.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

/// <summary>
/// Stand-alone extension function class to convert a color to Hue-Saturation-Brightness, for image analysis.
/// </summary>
internal static class ColorExtensions
{
    /// <summary>
    /// Multiplies the value component and caps results above 1, so 0.8 × 1.5 = 1.2 becomes 1.
    /// </summary>
    public static ArgbColor ScaleBrightness(this ArgbColor value, double brightness)
    {
        var arr = value.ToHsv();
        arr[2] *= brightness;
        if (arr[2] > 1) { arr[2] = 1; }
        return ArgbColor.FromHsv(arr);
    }

    public static ArgbColor ScaleSaturation(this ArgbColor value, double saturation)
    {
        var arr = value.ToHsv();
        arr[1] *= saturation;
        if (arr[1] > 1) { arr[1] = 1; }
        return ArgbColor.FromHsv(arr);
    }

    /// <summary>
    /// Turns the hue half way round the wheel (180 degrees) and keeps saturation and value, so hue
    /// 0.2 gives -0.3, which wraps to 0.7.
    /// </summary>
    public static ArgbColor ShiftHue(this ArgbColor value)
    {
        var arr = value.ToHsv();
        double newHue = arr[0] - 0.5;
        if (newHue < 0) { newHue += 1; }
        return ArgbColor.FromHsv(newHue, arr[1], arr[2]);
    }

    /// <summary>
    /// Returns {hue, saturation, value} as fractions, where hue is degrees divided by 360 and value
    /// is the largest channel divided by 255. For red 255, green 128, blue 0, delta is 255 and red
    /// is the max. Hue is then 128/255 × 60 ≈ 30.1 degrees, which gives about 0.084, with
    /// saturation 1 and value 1.
    /// </summary>
    public static double[] ToHsv(this ArgbColor value)
    {
        double hue;
        byte min;
        byte max;
        byte red = value.GetRed();
        byte green = value.GetGreen();
        byte blue = value.GetBlue();

        min = Math.Min(Math.Min(red, green), blue);
        max = Math.Max(Math.Max(red, green), blue);

        double delta = max - min;
        double saturation = max.Equals(0) ? 0 : delta / max;

        if (saturation.Equals(0))
            hue = 0;
        else
        {
            if (red == max)
                hue = (green - blue) / delta;

            else if (green == max)
                hue = 2 + (blue - red) / delta;

            else if (blue == max)
                hue = 4 + (red - green) / delta;

            else
                hue = 0;

            hue = hue * 60;

            // The red-max branch gives a negative angle when blue exceeds green, and adding 360
            // brings it into 0–360.
            if (hue < 0)
                hue = hue + 360;
        }

        return new double[] { hue / 360, saturation, max / 255.0 };
    }

    public static uint ToArgb(this ArgbColor value)
    {
        // Packs the channels as 0xAARRGGBB, so alpha 255, red 1, green 2, blue 3 gives 0xFF010203.
        return (uint)value.GetAlpha() << 24 | (uint)value.GetRed() << 16 | (uint)value.GetGreen() << 8 | value.GetBlue();
    }

    public static string FormatArgb(this ArgbColor value)
    {
        // Writes two lowercase hex digits per channel, independent of culture, for example
        // "#ff010203".
        return string.Format(System.Globalization.CultureInfo.InvariantCulture, "#{0:x2}{1:x2}{2:x2}{3:x2}", value.GetAlpha(), value.GetRed(), value.GetGreen(), value.GetBlue());
    }

    public static string GetDisplayName(this ArgbColor value)
    {
        // A known colour is shown as '#' plus its field name, and any other colour as four decimal
        // channels, for example "(255,1,2,3)".
        string namestr = value.FindKnownColorName();
        if (namestr != null)
        {
            return string.Format("#{0}", namestr);
        }
        return string.Format("({0},{1},{2},{3})", value.GetAlpha(), value.GetRed(), value.GetGreen(), value.GetBlue());
    }

    public static string FindKnownColorName(this ArgbColor value)
    {
        // Scans every static field of NamedColors, public or not, and returns the name of the
        // first one whose value equals this colour, or null if none does.
        var fields = from field in typeof(NamedColors).GetRuntimeFields() where field.IsStatic select field;
        FieldInfo match = fields.FirstOrDefault(field => value.Equals(field.GetValue(null)));
        if (match != null)
        {
            return match.Name;
        }
        return null;
    }
}

/// <summary>
/// Helper class to track int codes paired with enum values.
/// </summary>
internal sealed class EnumFlagMap
{
    /// <summary>
    /// Only the keys are used, since each stored value is true, so the dictionary works as a set of
    /// pairs.
    /// </summary>
    private readonly Dictionary<FlagKey, bool> _map = new Dictionary<FlagKey, bool>();

    public EnumFlagMap() { }
    private static readonly EnumFlagMap Instance = new EnumFlagMap();

    public static EnumFlagMap GetInstance()
    {
        return Instance;
    }

    public bool IsSingleton
    {
        get { return this == Instance; }
    }

    public IEnumerable<int> GetKeyValues()
    {
        return _map.Keys.Select(key => key.Code);
    }

    public IEnumerable<int> SelectByEnum(Enum value)
    {
        return _map.Keys.Where(key => object.Equals(key.Value, value)).Select(key => key.Code);
    }

    public void Reset()
    {
        _map.Clear();
    }

    public bool HasFlag(int code, Enum value)
    {
        // The shared instance reports every pair as set, whatever its own dictionary holds.
        if (IsSingleton) { return true; }
        FlagKey entry = new FlagKey(code, value);
        return _map.ContainsKey(entry);
    }

    /// <summary>
    /// Sets a new code.
    /// </summary>
    /// <param name="code">Code to use</param>
    /// <param name="value">Enum value in consideration</param>
    public void SetFlag(int code, Enum value)
    {
        FlagKey entry = new FlagKey(code, value);
        // Indexer assignment means setting a pair that is already present does nothing and does
        // not throw.
        _map[entry] = true;
    }

    /// <summary>
    /// Removes a code.
    /// </summary>
    /// <param name="code">Code to remove</param>
    /// <param name="value">Enum value in consideration.</param>
    public void RemoveFlag(int code, Enum value)
    {
        FlagKey entry = new FlagKey(code, value);
        // Unlike SetFlag, removing a pair that is not present throws InvalidOperationException.
        if (!_map.ContainsKey(entry))
            throw new InvalidOperationException("Attempt to remove color entry that was not in color map: " + code + ":" + value);
        _map.Remove(entry);
    }

    /// <summary>
    /// Two keys are equal when their codes match and object.Equals holds for their enum values. A
    /// null Value hashes as the code alone.
    /// </summary>
    public struct FlagKey : IEquatable<FlagKey>
    {
        internal readonly int Code;
        internal readonly Enum Value;

        public FlagKey(int code, Enum value)
        {
            Code = code;
            Value = value;
        }

        public bool Equals(FlagKey other)
        {
            if (Code != other.Code)
                return false;
            return object.Equals(Value, other.Value);
        }

        public override int GetHashCode()
        {
            if (Value == null)
                return Code.GetHashCode();
            return Code.GetHashCode() ^ Value.GetHashCode();
        }
    }
}
