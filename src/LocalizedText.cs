/*
 * Reads localized strings through a lazily built ResourceManager and works out axis tick spacing
 * and tick values. Each GetText method looks up its resource name through StringTable.Lookup, then
 * reads it in the culture held in resourceCulture.
 */
using System;
using System.Collections.Generic;

[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
internal sealed class LocalizedText {
	
	/// <summary>
	/// Created on the first GetResourceManager call and reused by every later lookup.
	/// </summary>
	private static global::System.Resources.ResourceManager resourceMan;
	
	/// <summary>
	/// Stays null until SetCulture is called. A null culture makes ResourceManager.GetString use
	/// the current UI culture.
	/// </summary>
	private static global::System.Globalization.CultureInfo resourceCulture;
	
	internal static global::System.Resources.ResourceManager GetResourceManager() {
		if ((resourceMan == null)) {
			global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager(StringTable.Lookup(1354063146), typeof(LocalizedText).Assembly);
			resourceMan = temp;
		}
		return resourceMan;
	}
	
	internal static global::System.Globalization.CultureInfo GetCulture() {
		return resourceCulture;
	}
	
	internal static void SetCulture(global::System.Globalization.CultureInfo value) {
		resourceCulture = value;
	}
	
	/// <summary>
	/// Each GetTextNN method works the same way and differs only in the key passed to
	/// StringTable.Lookup.
	/// </summary>
	internal static string GetText01() {
		return GetResourceManager().GetString(StringTable.Lookup(1354063133), resourceCulture);
	}
	
	internal static string GetText02() {
		return GetResourceManager().GetString(StringTable.Lookup(1354063118), resourceCulture);
	}
	
	internal static string GetText03() {
		return GetResourceManager().GetString(StringTable.Lookup(1354062585), resourceCulture);
	}
	
	internal static string GetText04() {
		return GetResourceManager().GetString(StringTable.Lookup(1354062571), resourceCulture);
	}
	
	internal static string GetText05() {
		return GetResourceManager().GetString(StringTable.Lookup(1354062550), resourceCulture);
	}
	
	internal static string GetText06() {
		return GetResourceManager().GetString(StringTable.Lookup(1354062535), resourceCulture);
	}
	
	internal static string GetText07() {
		return GetResourceManager().GetString(StringTable.Lookup(1354062519), resourceCulture);
	}
	
	internal static string GetText08() {
		return GetResourceManager().GetString(StringTable.Lookup(1354062497), resourceCulture);
	}
	
	internal static string GetText09() {
		return GetResourceManager().GetString(StringTable.Lookup(1354062482), resourceCulture);
	}
	
	internal static string GetText10() {
		return GetResourceManager().GetString(StringTable.Lookup(1354062461), resourceCulture);
	}
	
	internal static string GetText11() {
		return GetResourceManager().GetString(StringTable.Lookup(1354062447), resourceCulture);
	}
	
	internal static string GetText12() {
		return GetResourceManager().GetString(StringTable.Lookup(1354062426), resourceCulture);
	}
	
	internal static string GetText13() {
		return GetResourceManager().GetString(StringTable.Lookup(1354062406), resourceCulture);
	}
	
	internal static string GetText14() {
		return GetResourceManager().GetString(StringTable.Lookup(1354062391), resourceCulture);
	}
	
	internal static string GetText15() {
		return GetResourceManager().GetString(StringTable.Lookup(1354062375), resourceCulture);
	}
}

internal static class AxisTicks
{
	/// <summary>
	/// The test is true when thickness is 2 times a power of ten. For 20, log10 is 1.30103; adding
	/// 1000 keeps the value positive for thicknesses below 1, so the remainder is the fraction
	/// 0.30103, which equals log10(2). That gives 20/4 = 5. For 10 the test fails, giving 10/5 = 2.
	/// </summary>
	public static double GetTickInterval(double thickness)
	{
		if (System.Math.Abs((System.Math.Log10(thickness) + 1000) % 1 - System.Math.Log10(2)) < 1e-10) // thickness is 2 times a power of ten
		{
			return thickness / 4;
		}

		return thickness / 5;
	}

	/// <summary>
	/// Returns at most steps values, from a multiple of the step near startingTo towards startingL.
	/// Example: 0.3 to 1.0 with step 0.25 gives 0.25, 0.5, 0.75, 1.0, then stops because 1.25 is
	/// past 1.00025.
	/// </summary>
	public static IList<double> GetTickValues(double startingTo, double startingL, double stepThickness, int steps)
	{
		if (stepThickness <= 0) 
			throw new ArgumentException("The step must be positive", nameof(stepThickness));
		// If the end is not above the start, the step is made negative so the values descend, for
		// example 1.0, 0.5, 0.0.
		if (startingL <= startingTo && stepThickness > 0)
			stepThickness *= -1;
		double rounded = Math.Round(startingTo / stepThickness) * stepThickness;
		int initialLen = Math.Max((int)((startingL - startingTo) / stepThickness), 1);
        const double max_diff_inch = 0.001;
		// Allows a value to pass startingL by 0.1% of the step, so rounding noise does not drop
		// the last tick.
		double MaxRoundingRange = stepThickness*max_diff_inch*Math.Sign(stepThickness);
       List<double> values = new List<double>(initialLen); 
		int index = 0;
		
		while (index < steps)
		{
			double current = rounded + stepThickness * index;
			if (stepThickness > 0 ? current > startingL + MaxRoundingRange : current < startingL - MaxRoundingRange) 
				break;
			// Rounding the quotient to 14 places removes float error, so 3 × 0.1 is stored as 0.3.
			double corrected = Math.Round(current / stepThickness, 14) * stepThickness;
			values.Add(corrected);
			index++;
		}
		return values;
	}
}
