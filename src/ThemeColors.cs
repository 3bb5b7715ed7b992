/*
 * Holds four colors (back, fore, border and accent), each read and written through its own getter
 * and setter. A color that was never set keeps the default Color value, which is Color.Empty.
 */
using System.Drawing;

public sealed class ThemeColors
{
	private Color _backColor;
	private Color _foreColor;
	private Color _borderColor;
	private Color _accentColor;

	public Color GetBackColor()
	{
		return _backColor;
	}

	public void SetBackColor(Color value)
	{
		_backColor = value;
	}

	public Color GetForeColor()
	{
		return _foreColor;
	}

	public void SetForeColor(Color value)
	{
		_foreColor = value;
	}

	public Color GetBorderColor()
	{
		return _borderColor;
	}

	public void SetBorderColor(Color value)
	{
		_borderColor = value;
	}

	public Color GetAccentColor()
	{
		return _accentColor;
	}

	public void SetAccentColor(Color value)
	{
		_accentColor = value;
	}
}
