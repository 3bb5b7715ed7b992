/// <summary>
/// Holds text and drawing attributes that inherit along a parent chain. Each getter returns the
/// locally set value if there is one, otherwise asks the parent, and uses a fixed default only when
/// no style up the chain has set it. Unset means a null nullable field, a null font name or an
/// empty color. The nullable fields have setters that take plain values, so once set they cannot go
/// back to inheriting. Defaults are false for bold, italic and visible, 11 for font size, 1 for
/// scale, 0 for spacing, offsets and rotation, and black for color. A parent chain that loops back
/// on itself makes any unset getter recurse without end.
/// </summary>
internal sealed class Style
{
    private bool? bold;

    private string fontName;

    private double? fontSize;

    private bool? italic;

    private double? lineSpacing;

    private double? scale;

    private bool? visible;

    private double? offsetX;

    private double? offsetY;

    private double? rotation;

    private ArgbColor color;

    /// <summary>
    /// The next style that every getter consults when its local field is unset; null ends the chain
    /// and selects the built-in default.
    /// </summary>
    private Style parent;

    public Style GetParent()
    {
        return parent;
    }

    public void SetParent(Style value)
    {
        parent = value;
    }

    public bool GetBold()
    {
        if (bold.HasValue)
        {
            return bold.Value;
        }
        // The nearest set value wins: with this style unset, the parent set to true and the
        // grandparent set to false, the result is true.
        if (GetParent() != null)
        {
            return GetParent().GetBold();
        }
        return false;
    }

    public void SetBold(bool value)
    {
        bold = value;
    }

    public string GetFontName()
    {
        if (fontName != null)
        {
            return fontName;
        }
        if (GetParent() != null)
        {
            return GetParent().GetFontName();
        }
        // The font name falls back to a looked-up string table entry, not a literal, when neither
        // this style nor any ancestor names a font.
        return StringTable.Lookup(1354098833);
    }

    public void SetFontName(string value)
    {
        fontName = value;
    }

    public double GetFontSize()
    {
        if (fontSize.HasValue)
        {
            return fontSize.Value;
        }
        if (GetParent() != null)
        {
            return GetParent().GetFontSize();
        }
        // 11.0 is the root font size, so a chain that sets no size anywhere reports 11.
        return 11.0;
    }

    public void SetFontSize(double value)
    {
        fontSize = value;
    }

    public bool GetItalic()
    {
        if (italic.HasValue)
        {
            return italic.Value;
        }
        if (GetParent() != null)
        {
            return GetParent().GetItalic();
        }
        return false;
    }

    public void SetItalic(bool value)
    {
        italic = value;
    }

    public double GetLineSpacing()
    {
        if (lineSpacing.HasValue)
        {
            return lineSpacing.Value;
        }
        if (GetParent() != null)
        {
            return GetParent().GetLineSpacing();
        }
        return 0.0;
    }

    public void SetLineSpacing(double value)
    {
        lineSpacing = value;
    }

    public double GetScale()
    {
        if (scale.HasValue)
        {
            return scale.Value;
        }
        if (GetParent() != null)
        {
            return GetParent().GetScale();
        }
        // The scale fallback is 1.0, unlike the 0.0 used for spacing, offsets and rotation.
        return 1.0;
    }

    public void SetScale(double value)
    {
        scale = value;
    }

    public bool GetVisible()
    {
        if (visible.HasValue)
        {
            return visible.Value;
        }
        if (GetParent() != null)
        {
            return GetParent().GetVisible();
        }
        // Visibility falls back to false, so a chain that never sets it reports not visible.
        return false;
    }

    public void SetVisible(bool value)
    {
        visible = value;
    }

    public double GetOffsetX()
    {
        if (offsetX.HasValue)
        {
            return offsetX.Value;
        }
        if (GetParent() != null)
        {
            return GetParent().GetOffsetX();
        }
        return 0.0;
    }

    public void SetOffsetX(double value)
    {
        offsetX = value;
    }

    public double GetOffsetY()
    {
        if (offsetY.HasValue)
        {
            return offsetY.Value;
        }
        if (GetParent() != null)
        {
            return GetParent().GetOffsetY();
        }
        return 0.0;
    }

    public void SetOffsetY(double value)
    {
        offsetY = value;
    }

    public double GetRotation()
    {
        if (rotation.HasValue)
        {
            return rotation.Value;
        }
        if (GetParent() != null)
        {
            return GetParent().GetRotation();
        }
        return 0.0;
    }

    public void SetRotation(double value)
    {
        rotation = value;
    }

    public ArgbColor GetColor()
    {
        // Color uses IsEmpty as its unset marker instead of a nullable, so setting an empty color
        // makes this style inherit again.
        if (!color.IsEmpty())
        {
            return color;
        }
        if (GetParent() != null)
        {
            return GetParent().GetColor();
        }
        return NamedColors.Black;
    }

    public void SetColor(ArgbColor value)
    {
        color = value;
    }
}
