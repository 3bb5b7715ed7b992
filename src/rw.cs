/*
 * Holds four independent types. A value wrapper stores a native unsigned integer and takes values
 * over from other wrappers chosen by a kind code. A holder keeps two colours. A converter formats
 * and parses BigInteger using the member's configured options and falls back to its base for
 * anything else. A dock-panel theme sets up its palette, renderer, sizes and factories for every
 * dock part.
 */
#pragma warning disable CS1591, CS8764
using System.Diagnostics.Contracts;
using System.Drawing;
using System;
using System.Globalization;
using System.Numerics;
using System.Windows.Forms;

internal sealed class NativeIntValue : ObjectWrapper
{
    private nuint value;

    public NativeIntValue() : base(ValueKind.UIntPtr)
    {
    }

    public nuint GetValue4()
    {
        return value;
    }

    public void SetValue(nuint bC)
    {
        value = bC;
    }

    /// <summary>
    /// The copy carries the value and target type but shares nothing else with this instance.
    /// </summary>
    public override ObjectWrapper Clone()
    {
        var o = new NativeIntValue();
        o.SetValue(value);
        o.SetTargetType(GetTargetType());
        return o;
    }

    public override object GetValue()
    {
        return GetValue4();
    }

    /// <summary>
    /// Unboxes as UIntPtr, so a boxed value of any other type throws InvalidCastException.
    /// </summary>
    public override void SetValue(object value)
    {
        SetValue((System.UIntPtr) value);
    }

    /// <summary>
    /// The target type is taken over first, so it changes even when the kind is unsupported and the
    /// method throws. Signed and floating values pass through ulong, so a double 3.9 becomes 3.
    /// </summary>
    public override ObjectWrapper Merge(ObjectWrapper value)
    {
        SetTargetType(value.GetTargetType());
        switch (value.GetKind())
        {
            case 0:
                SetValue((System.UIntPtr) (ulong) ((DoubleValue) value).GetValue2());
                break;
            case 1:
                SetValue((System.UIntPtr) (ulong) ((IntValueBox) value).Value());
                break;
            case 2:
                SetValue((nuint) ((CktNode) value).Value());
                break;
            case 3:
                SetValue((System.UIntPtr) (ulong) ((LongValue) value).Value());
                break;
            case 6:
                SetValue((System.UIntPtr) (uint) ((Int16Value) value).UnsignedValue());
                break;
            case 9:
                SetValue((System.UIntPtr) ((UIntValue) value).GetValue7());
                break;
            case 14:
                SetValue((System.UIntPtr) (uint) ((ByteValue) value).GetValue6());
                break;
            case 15:
                SetValue(((NativeIntValue) value).GetValue4());
                break;
            case 19:
                SetValue((System.UIntPtr) ((ULongValue) value).GetValue3());
                break;
            case 24:
                SetValue((System.UIntPtr) (ulong) ((FloatValue) value).Value());
                break;
            case 25:
                SetValue((System.UIntPtr) Convert.ToUInt64(((EnumBox) value).Target));
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }

        // Returns itself so the caller gets the merged wrapper.
        return this;
    }
}

/// <summary>
/// Plain holder for two colours; both are Color.Empty until set.
/// </summary>
public sealed class ColorPair
{
    private Color first;
    private Color second;

    public Color GetFirstColor()
    {
        return first;
    }

    public void SetFirstColor(Color value)
    {
        first = value;
    }

    public Color GetSecondColor()
    {
        return second;
    }

    public void SetSecondColor(Color value)
    {
        second = value;
    }
}

// Only for BigInteger
internal sealed class BigIntegerConverter : BaseConverter
{
    /// <summary>
    /// Only a BigInteger with no configured format gets the looked-up format in the options'
    /// culture; everything else, including values with a format, goes to the base converter.
    /// </summary>
    public override string
        ConvertToString(object value, Target formatProvider, MemberMap numberFormatInfo)
    {
        if (value is BigInteger bigInt)
        {
            var formats = numberFormatInfo.GetOptions().Aliases();
            var format = formats == null ? null : CollectionHelpers.FirstOrDefaultElement(formats);
            if (format == null)
            {
                return bigInt.ToString(StringTable.Lookup(1354042309),
                    numberFormatInfo.GetOptions().Culture());
            }
        }

        return base.ConvertToString(value, formatProvider, numberFormatInfo);
    }

    /// <summary>
    /// Uses the configured number styles, or Integer by default, which allows whitespace and a
    /// leading sign but not thousands separators, so "1,000" fails here and reaches the base
    /// converter.
    /// </summary>
    public override object ConvertFromString(string text, Context formatProvider,
        MemberMap numberFormatInfo)
    {
        var provider1 = numberFormatInfo;
        var formatInfo = provider1.GetOptions().NumberStyles() ??
                         NumberStyles.Integer;
        if (BigInteger.TryParse(text,
            formatInfo,
            provider1.GetOptions().Culture(), out var result))
        {
            return result;
        }

        return base.ConvertFromString(text, formatProvider, numberFormatInfo);
    }
}

public abstract class ToolbarHost : WeifenLuo.WinFormsUI.Docking.ThemeBase
{
    public ToolbarHost(byte[] plugin)
    {
        // The palette is built from the plugin bytes, and the renderer below reads it through
        // ColorPalette, so the palette must be set first.
        ColorPalette = new DockPanelColorPalette(new ColorPalette(plugin));
        Skin = new DockPanelSkin();
        PaintingService = new GraphicsCache();
        ImageService = new TileSetBuilder(this);
#pragma warning disable CA2000
        // The renderer is kept in ToolStripRenderer instead of being disposed here, which is why
        // the disposal warning is silenced.
        var tsr = new VisualStudioToolStripRenderer(ColorPalette);
#pragma warning restore CA2000
        tsr.UseGlassOnMenuStrip = false;
        ToolStripRenderer = tsr;
        // Splitters are 6 wide, auto-hide splitters 3, and dock padding 6.
        Measures.SplitterSize = 6;
        Measures.AutoHideSplitterSize = 3;
        Measures.DockPadding = 6;
        // Auto-hidden windows start out only on a click, not on hover.
        ShowAutoHideContentOnHover = false;

        // Each factory replaces the library's default for one dock part, so panels that apply this
        // theme build those parts through these classes.
        Extender.AutoHideStripFactory = new TabFactory();
        Extender.AutoHideWindowFactory = new WrapperFactory();
        Extender.DockPaneFactory = new DockContentFactory();
        Extender.DockPaneCaptionFactory = new WrapperFactory2();
        Extender.DockPaneStripFactory = new WindowFactory();
        Extender.DockPaneSplitterControlFactory = new ViewFactory();
        Extender.WindowSplitterControlFactory = new ResultWrapper();
        Extender.DockWindowFactory = new PaneFactory();
        Extender.PaneIndicatorFactory = new DockPlacer();
        Extender.PanelIndicatorFactory = new DockFactory();
        Extender.DockOutlineFactory = new OverlayStyleProvider();
        Extender.DockIndicatorFactory = new NodeResolver();
    }

    public override void CleanUp(DockPanel td)
    {
        // The cached pens and brushes are released before the base class restores the dock area.
        PaintingService.CleanUp();
        base.CleanUp(td);
    }
}

#pragma warning restore CS1591
