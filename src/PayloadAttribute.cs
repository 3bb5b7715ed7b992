using System;

[AttributeUsage(AttributeTargets.Class | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event | AttributeTargets.Parameter | AttributeTargets.ReturnValue | AttributeTargets.GenericParameter, AllowMultiple = false, Inherited = false)]
internal sealed class PayloadAttribute : Attribute
{
	/// <summary>
	/// Wraps the single byte in a one-element array so readers always see Payload as an array.
	/// </summary>
	public PayloadAttribute(byte value)
	{
		this.Payload = new byte[]
		{
			value
		};
	}

	public PayloadAttribute(byte[] values)
	{
		// Keeps the caller's array as given; a later change to that array shows through Payload.
		this.Payload = values;
	}

	public readonly byte[] Payload;
}
