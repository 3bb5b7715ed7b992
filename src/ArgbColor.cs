/*
 * An immutable color with one byte each for alpha, red, green and blue. Every value comes from a
 * static factory that ends in the private constructor: a packed uint, separate bytes, HSV
 * fractions, parsed text, a replaced alpha or a linear blend. Parse accepts either hex digits
 * after a looked-up prefix or three or four comma-separated decimal bytes. Distance, HueDistance
 * and equality compare colors, and the IColorText.ToCode implementation hands off to
 * ColorExtensions.GetDisplayName.
 */
using System;
using System.Globalization;

internal struct ArgbColor : IColorText, IEquatable<ArgbColor>
{
    private readonly byte red;
    private readonly byte green;
    private readonly byte blue;
    private readonly byte alpha;

    /// <summary>
    /// Arguments come alpha first, like FromArgb, though the fields are declared with red first;
    /// equality and hashing read each channel by name, so field order has no effect on them.
    /// </summary>
    private ArgbColor(byte alpha, byte red, byte green, byte blue)
    {
        this.alpha = alpha;
        this.red = red;
        this.green = green;
        this.blue = blue;
    }

    public byte GetAlpha()
    {
        return alpha;
    }

    public byte GetBlue()
    {
        return blue;
    }

    public byte GetGreen()
    {
        return green;
    }

    public byte GetRed()
    {
        return red;
    }

    public static ArgbColor Parse(string text)
    {
        text = text.Trim();
        // Text that starts with the looked-up prefix is read as hexadecimal; any other text falls
        // through to the comma-separated form.
        if (text.StartsWith(StringTable.Lookup(1354086144)))
        {
            text = text.Trim('#');
            // HexNumber takes bare digits with no 0x prefix. More than eight significant digits
            // overflow uint and throw OverflowException.
            uint value = uint.Parse(text, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
            // Fewer than eight digits means no alpha was given, so it is forced to opaque: digits
            // FF8000 give 0x00FF8000, plus 0xFF000000 is 0xFFFF8000, which is a=255, r=255, g=128,
            // b=0.
            if (text.Length < 8)
            {
                value += 0xFF000000u;
            }
            return FromArgb(value);
        }

        // Three parts read as red, green, blue with alpha 255, and four parts put alpha first, so
        // "255,0,0" is opaque red; any other count throws FormatException.
        string[] parts = text.Split(',');
        if (parts.Length < 3 || parts.Length > 4)
        {
            throw new FormatException(StringTable.Lookup(1354102957));
        }

        int index = 0;
        byte a = 255;
        if (parts.Length > 3)
        {
            a = byte.Parse(parts[index++], CultureInfo.InvariantCulture);
        }
        // byte.Parse allows surrounding spaces, as in "1, 2, 3", but throws for values outside
        // 0..255.
        byte r = byte.Parse(parts[index++], CultureInfo.InvariantCulture);
        byte g = byte.Parse(parts[index++], CultureInfo.InvariantCulture);
        byte b = byte.Parse(parts[index], CultureInfo.InvariantCulture);
        return FromArgb(a, r, g, b);
    }

    /// <summary>
    /// Euclidean distance over all four channels, each scaled to 0..1, so results run from 0 to 2;
    /// opaque black against opaque white gives sqrt(3), about 1.732.
    /// </summary>
    public static double Distance(ArgbColor first, ArgbColor second)
    {
        double dr = (first.GetRed() - second.GetRed()) / 255d;
        double dg = (first.GetGreen() - second.GetGreen()) / 255d;
        double db = (first.GetBlue() - second.GetBlue()) / 255d;
        double da = (first.GetAlpha() - second.GetAlpha()) / 255d;
        return Math.Sqrt(dr * dr + dg * dg + db * db + da * da);
    }

    public static ArgbColor FromArgb(uint argb)
    {
        // Each shift moves one channel into the low byte and the byte cast drops the higher bits:
        // 0x80FF0000 gives a=128, r=255, g=0, b=0.
        byte a = (byte)(argb >> 24);
        byte r = (byte)(argb >> 16);
        byte g = (byte)(argb >> 8);
        byte b = (byte)argb;
        return FromArgb(a, r, g, b);
    }

    public static ArgbColor FromHsv(double[] hsv)
    {
        // The array must hold exactly hue, saturation and value, in that order.
        if (hsv.Length != 3)
        {
            throw new InvalidOperationException(StringTable.Lookup(1354102939));
        }
        return FromHsv(hsv[0], hsv[1], hsv[2]);
    }

    /// <summary>
    /// Hue, saturation and value are fractions in 0..1. Hue is scaled to six sectors and the
    /// fraction within a sector blends the p, q and t ramps. Example: hue 0.5, s=1, v=1 gives
    /// sector 3, fraction 0, p=0, q=1, so r=0, g=1, b=1, which is (0,255,255).
    /// </summary>
    public static ArgbColor FromHsv(double hue, double saturation, double value)
    {
        double r = 0d;
        double g = 0d;
        double b = 0d;
        if (saturation.Equals(0d))
        {
            r = value;
            g = value;
            b = value;
        }
        else
        {
            // A hue of 1 is the same angle as 0. Without this step it would land in sector 6,
            // which no case handles.
            if (hue.Equals(1d))
            {
                hue = 0d;
            }
            hue *= 6d;
            int sector = (int)Math.Floor(hue);
            double fraction = hue - sector;
            double p = value * (1d - saturation);
            double q = value * (1d - saturation * fraction);
            double t = value * (1d - saturation * (1d - fraction));
            // A hue below 0 or above 1 gives a sector outside 0..5, and the color stays black.
            switch (sector)
            {
                case 0:
                    r = value;
                    g = t;
                    b = p;
                    break;
                case 1:
                    r = q;
                    g = value;
                    b = p;
                    break;
                case 2:
                    r = p;
                    g = value;
                    b = t;
                    break;
                case 3:
                    r = p;
                    g = q;
                    b = value;
                    break;
                case 4:
                    r = t;
                    g = p;
                    b = value;
                    break;
                case 5:
                    r = value;
                    g = p;
                    b = q;
                    break;
            }
        }
        // The byte casts truncate, so 0.5 becomes 127 rather than 128.
        return FromRgb((byte)(r * 255d), (byte)(g * 255d), (byte)(b * 255d));
    }

    /// <summary>
    /// Hues are compared around the circle: the difference is shifted by one full unit when it
    /// exceeds half a turn, so hues 0.9 and 0.1 give 0.2 rather than 0.8. The square root of the
    /// square is the absolute value.
    /// </summary>
    public static double HueDistance(ArgbColor first, ArgbColor second)
    {
        double[] firstHsv = ColorExtensions.ToHsv(first);
        double[] secondHsv = ColorExtensions.ToHsv(second);
        double difference = firstHsv[0] - secondHsv[0];
        if (difference > 0.5)
        {
            difference--;
        }
        if (difference < -0.5)
        {
            difference++;
        }
        return Math.Sqrt(difference * difference);
    }

    public static ArgbColor WithAlpha(byte alpha, ArgbColor color)
    {
        return FromArgb(alpha, color.GetRed(), color.GetGreen(), color.GetBlue());
    }

    public static ArgbColor FromArgb(byte alpha, byte red, byte green, byte blue)
    {
        return new ArgbColor(alpha, red, green, blue);
    }

    public static ArgbColor FromRgb(byte red, byte green, byte blue)
    {
        return new ArgbColor(255, red, green, blue);
    }

    /// <summary>
    /// Each channel is linearly interpolated: amount 0 returns from, 1 returns to, and 0.5 between
    /// 0 and 255 gives 127.5, truncated to 127.
    /// </summary>
    public static ArgbColor Blend(ArgbColor from, ArgbColor to, double amount)
    {
        double a = from.GetAlpha() * (1d - amount) + to.GetAlpha() * amount;
        double r = from.GetRed() * (1d - amount) + to.GetRed() * amount;
        double g = from.GetGreen() * (1d - amount) + to.GetGreen() * amount;
        double b = from.GetBlue() * (1d - amount) + to.GetBlue() * amount;
        return FromArgb((byte)a, (byte)r, (byte)g, (byte)b);
    }

    public static bool operator ==(ArgbColor left, ArgbColor right)
    {
        return left.Equals(right);
    }

    public static bool operator !=(ArgbColor left, ArgbColor right)
    {
        return !left.Equals(right);
    }

    public override bool Equals(object obj)
    {
        if (obj == null)
        {
            return false;
        }
        // Only an exact boxed ArgbColor can be equal; any other type, even one holding the same
        // channels, compares unequal.
        if (obj.GetType() != typeof(ArgbColor))
        {
            return false;
        }
        return Equals((ArgbColor)obj);
    }

    public bool Equals(ArgbColor other)
    {
        if (other.GetAlpha() != GetAlpha())
        {
            return false;
        }
        if (other.GetRed() != GetRed())
        {
            return false;
        }
        if (other.GetGreen() != GetGreen())
        {
            return false;
        }
        return other.GetBlue() == GetBlue();
    }

    public override int GetHashCode()
    {
        // Multiplying by 397 before each XOR mixes channel order into the hash, so swapped channel
        // values usually hash differently.
        int hash = GetAlpha().GetHashCode() * 397;
        hash = (hash ^ GetRed().GetHashCode()) * 397;
        hash = (hash ^ GetGreen().GetHashCode()) * 397;
        return hash ^ GetBlue().GetHashCode();
    }

    public override string ToString()
    {
        return string.Format(CultureInfo.InvariantCulture, StringTable.Lookup(1354102900), GetAlpha(), GetRed(), GetGreen(), GetBlue());
    }

    /// <summary>
    /// Checks alpha alone, whereas IsEmpty needs all four channels to match
    /// NamedColors.Transparent.
    /// </summary>
    public bool IsTransparent()
    {
        return GetAlpha() == 0;
    }

    public bool IsVisible()
    {
        return GetAlpha() > 0;
    }

    public bool IsEmpty()
    {
        return Equals(NamedColors.Transparent);
    }

    public bool IsWhite()
    {
        return Equals(NamedColors.NearTransparentBlack);
    }

    /// <summary>
    /// Returns the replacement only when this color matches NamedColors.NearTransparentBlack on all
    /// four channels, as IsWhite checks; otherwise returns this color unchanged.
    /// </summary>
    public ArgbColor ReplaceIfWhite(ArgbColor replacement)
    {
        if (IsWhite())
        {
            return replacement;
        }
        return this;
    }

    string IColorText.ToCode()
    {
        return ColorExtensions.GetDisplayName(this);
    }
}
