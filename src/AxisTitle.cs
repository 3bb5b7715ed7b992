/*
 * Holds one mutable text string behind a getter and a setter.
 */
using System;

internal sealed class AxisTitle
{
	private String text;

	public String Text()
	{
		return text;
	}

	public void SetText(String value)
	{
		text = value;
	}
}
