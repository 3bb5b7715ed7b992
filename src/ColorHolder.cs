/*
 * Stores one Color value behind a plain getter and setter.
 */
using System.Drawing;

public sealed class ColorHolder
{
	private Color color;

	public Color GetColor()
	{
		return color;
	}

	public void SetColor(Color value)
	{
		color = value;
	}
}
