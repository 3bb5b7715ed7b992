/*
 * Holds a label's text and weight, which are fixed at construction because their setters are
 * private, plus a tint, a visibility flag and an internal Color. The tint starts as
 * NearTransparentBlack, and IsVisible starts false. ResolvedTint defers to Color through Tint's
 * ReplaceIfWhite. ToCode renders a call-style string for this type with the text and weight as
 * arguments.
 */
using System.Linq;

sealed class TextLabel : IColorText
{
    ArgbColor _Tint;
    bool _IsVisible;
    string _Text;
    double _Weight;
    ArgbColor _Color;

    public TextLabel(string text, double weight)
        : base()
    {
        Tint(NamedColors.NearTransparentBlack);
        Text(text);
        Weight(weight);
    }


    public ArgbColor Tint()
    {
        return _Tint;
    }

    public void Tint(ArgbColor newValue)
    {
        _Tint = newValue;
    }


    public ArgbColor ResolvedTint()
    {
        return Tint().ReplaceIfWhite(Color());
    }


    public bool IsVisible()
    {
        return _IsVisible;
    }

    public void IsVisible(bool newValue)
    {
        _IsVisible = newValue;
    }


    public string Text()
    {
        return _Text;
    }

    private void Text(string newValue)
    {
        _Text = newValue;
    }


    public double Weight()
    {
        return _Weight;
    }

    private void Weight(double newValue)
    {
        _Weight = newValue;
    }


    internal ArgbColor Color()
    {
        return _Color;
    }
    internal void Color(ArgbColor newValue) { _Color = newValue; }



    public string ToCode()
    {
        // Only Text and Weight appear as arguments, so the tint, visibility and color are not
        // reproduced in the output.
        return StringFormatter.FormatCall(GetType(), StringTable.Lookup(1353977998), new object[] { Text(), Weight() });
    }


}
