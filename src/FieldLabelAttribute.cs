/*
 * Attribute that carries a single label string for a field or property; the constructor sets it
 * once and FieldLabel() returns it.
 */
using System;

[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
internal sealed class FieldLabelAttribute : Attribute
{
	public FieldLabelAttribute(string description)
	{
		FieldLabel(description);
	}

	public string FieldLabel()
	{
		return fieldLabel;
	}

	private void FieldLabel(string value)
	{
		fieldLabel = value;
	}

	private string fieldLabel;
}
