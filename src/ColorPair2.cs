using System.Drawing;

/// <summary>
/// Two independent colours with no rule between them.
/// </summary>
public sealed class ColorPair2
{
	private Color firstColor;
	private Color secondColor;

	public Color FirstColor()
	{
		return firstColor;
	}

	public void SetFirstColor(Color value)
	{
		firstColor = value;
	}

	public Color SecondColor()
	{
		return secondColor;
	}

	public void SetSecondColor(Color value)
	{
		secondColor = value;
	}
}
