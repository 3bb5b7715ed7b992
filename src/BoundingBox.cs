/*
 * Immutable box defined by a min corner, a max corner and a depth, with a point test, equality and
 * two text forms. Empty has undefined corners and NaN depth, so IsValid is false for it.
 */
using System;

internal sealed class BoundingBox : IColorText, IEquatable<BoundingBox>
{
	public static readonly BoundingBox Empty = new BoundingBox(DoublePoint.Undefined, DoublePoint.Undefined, double.NaN);

	private readonly DoublePoint min;

	private readonly DoublePoint max;

	private readonly double depth;

	public BoundingBox(double minX, double maxX, double minY, double maxY, double depth)
	{
		min = new DoublePoint(minX, minY);
		max = new DoublePoint(maxX, maxY);
		this.depth = depth;
	}

	public BoundingBox(DoublePoint min, DoublePoint max, double depth)
	{
		this.min = min;
		this.max = max;
		this.depth = depth;
	}

	public DoublePoint GetMin()
	{
		return min;
	}

	public DoublePoint GetMax()
	{
		return max;
	}

	public double GetDepth()
	{
		return depth;
	}

	/// <summary>
	/// Accepts a point inside the box on both axes, edges included. The second test also accepts
	/// boxes whose corners are swapped on both axes. A box swapped on only one axis matches no
	/// point.
	/// </summary>
	public bool Contains(DoublePoint point)
	{
		if (point.GetX() <= GetMax().GetX() && point.GetX() >= GetMin().GetX() && point.GetY() <= GetMax().GetY() && point.GetY() >= GetMin().GetY())
		{
			return true;
		}
		if (point.GetX() <= GetMin().GetX() && point.GetX() >= GetMax().GetX() && point.GetY() <= GetMin().GetY())
		{
			return point.GetY() >= GetMax().GetY();
		}
		return false;
	}

	public string ToCode()
	{
		string text = StringTable.Lookup(1353979490);
		object[] array = new object[3];
		array[0] = GetMin();
		array[1] = GetMax();
		array[2] = GetDepth();
		return StringFormatter.FormatCall(GetType(), text, array);
	}

	/// <summary>
	/// Compares only the two corners, so boxes that differ only in depth are equal; other must not
	/// be null because it is dereferenced directly.
	/// </summary>
	public bool Equals(BoundingBox other)
	{
		if (GetMin().Equals(other.GetMin()))
		{
			return GetMax().Equals(other.GetMax());
		}
		return false;
	}

	public override string ToString()
	{
		string text = StringTable.Lookup(1353977905);
		object[] obj = new object[3]
		{
			GetMin(),
			GetMax(),
			GetDepth()
		};
		return string.Format(text, obj);
	}

	public bool IsValid()
	{
		if (GetMin().IsValid())
		{
			if (GetMax().IsValid())
			{
				return !double.IsNaN(GetDepth());
			}
		}
		return false;
	}
}
