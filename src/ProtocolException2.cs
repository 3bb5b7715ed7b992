using System;

[Serializable]
internal sealed partial class ProtocolException2 : Exception
{
	public ProtocolException2(string message) : base(message)
	{
	}

	/// <summary>
	/// Builds the exception with its fixed message from the string table.
	/// </summary>
	public static ProtocolException2 Create()
	{
		return new ProtocolException2(StringTable.Lookup(1354052068));
	}
}
