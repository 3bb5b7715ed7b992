/// <summary>
/// Stores one bar's timestamp, low, open, close, high and volume, plus an optional midpoint and a
/// list of extra values, each behind a getter and setter pair. ToValues flattens the numeric fields
/// into one new list, and ToString formats them through a looked-up pattern.
/// </summary>
internal sealed class Candle
{
	private double open;

	private double high;

	private double low;

	private double close;

	private double midpoint;

	private System.Collections.Generic.IList<double> extras;

	private object tag;

	private double volume;

	private double timestamp;

	public Candle(double timestamp, double low, double open, double close, double high, double volume)
	{
		Timestamp(timestamp);
		Low(low);
		Open(open);
		Close(close);
		High(high);
		Volume(volume);
		// NaN marks the midpoint as absent, which makes ToValues leave it out.
		Midpoint(double.NaN);
		// Extras starts as an empty list rather than null, so ToValues can add its items straight
		// away.
		Extras(new System.Collections.Generic.List<double>());
	}

	public double Open()
	{
		return open;
	}

	public void Open(double value)
	{
		open = value;
	}

	public double High()
	{
		return high;
	}

	public void High(double value)
	{
		high = value;
	}

	public double Low()
	{
		return low;
	}

	public void Low(double value)
	{
		low = value;
	}

	public double Close()
	{
		return close;
	}

	public void Close(double value)
	{
		close = value;
	}

	public double Midpoint()
	{
		return midpoint;
	}

	public void Midpoint(double value)
	{
		midpoint = value;
	}

	public System.Collections.Generic.IList<double> Extras()
	{
		return extras;
	}

	public void Extras(System.Collections.Generic.IList<double> value)
	{
		extras = value;
	}

	public object Tag()
	{
		return tag;
	}

	public void Tag(object value)
	{
		tag = value;
	}

	public double Volume()
	{
		return volume;
	}

	public void Volume(double value)
	{
		volume = value;
	}

	public System.Collections.Generic.IList<double> ToValues()
	{
		// Order is low, open, close, high, volume, then midpoint if set, then extras, and
		// timestamp is never included: no midpoint and no extras gives 5 values, while midpoint
		// 2.5 plus one extra gives 7.
		System.Collections.Generic.List<double> results = new System.Collections.Generic.List<double>() { Low(), Open(), Close(), High(), Volume() };
		if (!double.IsNaN(Midpoint()))
		{
			results.Add(Midpoint());
		}
		results.AddRange(Extras());
		return results;
	}

	public double Timestamp()
	{
		return timestamp;
	}

	public void Timestamp(double value)
	{
		timestamp = value;
	}

	/// <summary>Returns a string that represents the current object.</summary>
	/// <returns>A string that represents the current object.</returns>
	public override string ToString()
	{
		return string.Format(StringTable.Lookup(1353979746), Timestamp(), Low(), Open(), Close(), Midpoint(), High(), Volume());
	}
}
