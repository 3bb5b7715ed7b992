/*
 * Holds five colors (border, fill, hover, text and shadow), each exposed as a getter and setter
 * method pair with no validation or change notification. A color that has never been set keeps the
 * default Color value.
 */
using System.Drawing;

public sealed class RefreshTimer
{
    private Color _borderColor;
    private Color _fillColor;
    private Color _hoverColor;
    private Color _textColor;
    private Color _shadowColor;

    public Color BorderColor()
    {
        return _borderColor;
    }

    public void BorderColor(Color value)
    {
        _borderColor = value;
    }

    public Color FillColor()
    {
        return _fillColor;
    }

    public void FillColor(Color value)
    {
        _fillColor = value;
    }

    public Color HoverColor()
    {
        return _hoverColor;
    }

    public void HoverColor(Color value)
    {
        _hoverColor = value;
    }

    public Color TextColor()
    {
        return _textColor;
    }

    public void TextColor(Color value)
    {
        _textColor = value;
    }

    public Color ShadowColor()
    {
        return _shadowColor;
    }

    public void ShadowColor(Color value)
    {
        _shadowColor = value;
    }
}
