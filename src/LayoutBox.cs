/// <summary>
/// Holds a rectangle's position, size, optional label and color, and turns them into code text with
/// ToCode, whose argument list is longer when more of the optional parts are set.
/// </summary>
internal sealed class LayoutBox : IColorText
{
    private ArgbColor appearance;
    private string label;
    private double x;
    private double y;
    private double width;
    private double height;

    public LayoutBox()
    {
        // Every box starts with this appearance, and only SetAppearance changes it afterwards.
        SetAppearance(NamedColors.NearTransparentBlack);
    }

    /// <summary>
    /// Parameters come in the order x, width, y, height rather than x, y, and ToCode writes them
    /// back in this same order.
    /// </summary>
    public LayoutBox(double x, double width, double y, double height) : this()
    {
        SetX(x);
        SetWidth(width);
        SetY(y);
        SetHeight(height);
    }

    public ArgbColor Appearance()
    {
        return appearance;
    }

    public void SetAppearance(ArgbColor value)
    {
        appearance = value;
    }

    public string Label()
    {
        return label;
    }

    public void SetLabel(string value)
    {
        label = value;
    }

    public double X()
    {
        return x;
    }

    public void SetX(double value)
    {
        x = value;
    }

    public double Y()
    {
        return y;
    }

    public void SetY(double value)
    {
        y = value;
    }

    public double Width()
    {
        return width;
    }

    public void SetWidth(double value)
    {
        width = value;
    }

    public double Height()
    {
        return height;
    }

    public void SetHeight(double value)
    {
        height = value;
    }

    public string ToCode()
    {
        // A non-empty appearance takes this branch even when the label is null, so the
        // six-argument form can carry a null label.
        if (!Appearance().IsEmpty())
        {
            return StringFormatter.FormatCall(GetType(), StringTable.Lookup(1353977981),
                new object[] { X(), Width(), Y(), Height(), Label(), ColorExtensions.GetDisplayName(Appearance()) });
        }

        // With an empty appearance, a non-null label gives five arguments and a null label gives
        // the plain four.
        if (Label() != null)
        {
            return StringFormatter.FormatCall(GetType(), StringTable.Lookup(1353978449),
                new object[] { X(), Width(), Y(), Height(), Label() });
        }

        return StringFormatter.FormatCall(GetType(), StringTable.Lookup(1354102868),
            new object[] { X(), Width(), Y(), Height() });
    }
}
