/// <summary>
/// Numeric, non-logarithmic axis. While Enabled is true, labels are built by
/// FractionFormat.FormatFraction from the value, Scale, Unit, 1E-06 and the axis culture and
/// format. The constructor leaves it disabled with scale 1 and no unit, so the base formatting
/// applies.
/// </summary>
internal class Axis : Element3
{
	private bool enabled;

	private double scale;

	private string unit;

	public Axis()
	{
		Scale(1d);
		Unit(null);
		Enabled(false);
	}

	public bool Enabled()
	{
		return enabled;
	}

	public void Enabled(bool value)
	{
		enabled = value;
	}

	public double Scale()
	{
		return scale;
	}

	public void Scale(double value)
	{
		scale = value;
	}

	public string Unit()
	{
		return unit;
	}

	public void Unit(string value)
	{
		unit = value;
	}

	public override bool SupportsNumbers()
	{
		return true;
	}

	public override bool IsLogarithmic()
	{
		return false;
	}

	protected override string FormatDouble(double value)
	{
		return (Enabled() ? FractionFormat.FormatFraction(value, Scale(), Unit(), 1E-06, GetCulture(), GetStringFormat()) : base.FormatDouble(value));
	}
}
