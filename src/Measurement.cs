/// <summary>
/// Holds a labelled value range with a brush colour and can render itself as constructor-call code.
/// The parameterless constructor gives every instance the near-transparent black brush. The range
/// constructor then sets maximum, minimum and label, in that argument order, storing values as
/// given without ordering or null checks.
/// </summary>
class Measurement : IndexedBase, IColorText {
	ArgbColor _brush;
	double _minimum;
	double _maximum;
	string _label;

	public Measurement() : base() {
		SetBrush(NamedColors.NearTransparentBlack);
	}

	public Measurement(double maximum, double minimum, string label = null) : this() {
		SetMaximum(maximum);
		SetMinimum(minimum);
		SetLabel(label);
	}

	public ArgbColor GetBrush() {
		return _brush;
	}

	public void SetBrush(ArgbColor brush) {
		_brush = brush;
	}

	public double GetMinimum() {
		return _minimum;
	}

	public void SetMinimum(double minimum) {
		_minimum = minimum;
	}

	public double GetMaximum() {
		return _maximum;
	}

	public void SetMaximum(double maximum) {
		_maximum = maximum;
	}

	public string GetLabel() {
		return _label;
	}

	public void SetLabel(string label) {
		_label = label;
	}

	/// <summary>
	/// Picks one of three formats: four arguments including the colour name when
	/// GetBrush().IsEmpty() is true, otherwise three when a label is set, otherwise just maximum
	/// and minimum.
	/// </summary>
	public string ToCode() {
		if (GetBrush().IsEmpty())
			return StringFormatter.FormatCall(GetType(), StringTable.Lookup(1354102868), new object[] { GetMaximum(), GetMinimum(), GetLabel(), ColorExtensions.GetDisplayName(GetBrush()) });
		else if (GetLabel() != null)
			return StringFormatter.FormatCall(GetType(), StringTable.Lookup(1353979490), new object[] { GetMaximum(), GetMinimum(), GetLabel() });

		return StringFormatter.FormatCall(GetType(), StringTable.Lookup(1354103973), new object[] { GetMaximum(), GetMinimum() });
	}
}
