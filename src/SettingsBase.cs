/*
 * Holds layout settings for a geometry element: a title, a point, horizontal and vertical
 * alignment, and a weight, each given a default in the constructor. It resolves a point from the
 * stored one or from a fallback.
 */
#pragma warning disable
using System;

internal abstract class SettingsBase : GeometryElement
{
	protected SettingsBase()
	{
		this.SetOwner(HorizontalAlign.Left);
		this.SetSource(VerticalAlign.Top);
		this.SetMode(DoublePoint.Undefined);
		this.SetWeight(0.0);
	}

	public string GetTitle()
	{
		return this._title;
	}

	public void SetTitle(string value)
	{
		this._title = value;
	}

	public DoublePoint GetMode()
	{
		return this._mode;
	}

	public void SetMode(DoublePoint v)
	{
		this._mode = v;
	}

	public HorizontalAlign GetOwner()
	{
		return this._owner;
	}

	public void SetOwner(HorizontalAlign v)
	{
		this._owner = v;
	}

	public VerticalAlign GetSource()
	{
		return this._source;
	}

	public void SetSource(VerticalAlign v)
	{
		this._source = v;
	}

	public double GetWeight()
	{
		return this._weight;
	}

	public void SetWeight(double v)
	{
		this._weight = v;
	}

	/// <summary>
	/// If the stored point is not valid, the supplied function produces the result; otherwise the
	/// result comes from CreateBoundsFromRect on the stored point.
	/// </summary>
	protected Point2D ResolveWith(Func<Point2D> fFunc)
	{
		bool flag = !this.GetMode().IsValid();
		Point2D result;
		if (flag)
		{
			result = fFunc();
		}
		else
		{
			result = this.CreateBoundsFromRect(this.GetMode());
		}
		return result;
	}

	private string _title;

	private DoublePoint _mode;

	private HorizontalAlign _owner;

	private VerticalAlign _source;

	private double _weight;
}
