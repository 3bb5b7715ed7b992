/*
 * Base for a data point that holds a color and an opacity and renders itself as a formatted call
 * string through ToCode.
 */
using System;
using System.Linq;
using UnitsNet;
using UnitsNet.Units;

internal abstract class DataPoint2 : IndexedBase, IColorText
{
	private ArgbColor color;

	private double opacity;

	/// <summary>
	/// New points start with a NaN opacity and NamedColors.NearTransparentBlack as their color.
	/// </summary>
	protected DataPoint2()
	{
		SetOpacity(double.NaN);
		SetColor(NamedColors.NearTransparentBlack);
	}

	public ArgbColor GetColor()
	{
		return color;
	}

	public void SetColor(ArgbColor value)
	{
		color = value;
	}

	public double GetOpacity()
	{
		return opacity;
	}

	public void SetOpacity(double value)
	{
		opacity = value;
	}

	public virtual string ToCode()
	{
		// An empty color picks a shorter form, which also leaves out Index when it is -1.
		if (GetColor().IsEmpty())
		{
			if (Index != -1)
			{
				return StringFormatter.FormatCall(GetType(), StringTable.Lookup(1354103973), new object[]
				{
					GetOpacity(),
					Index
				});
			}
			return StringFormatter.FormatCall(GetType(), StringTable.Lookup(1354098406), new object[]
			{
				GetOpacity()
			});
		}
		else
		{
			return StringFormatter.FormatCall(GetType(), StringTable.Lookup(1353979490), new object[]
			{
				GetOpacity(),
				Index,
				ColorExtensions.GetDisplayName(GetColor())
			});
		}
	}
}
