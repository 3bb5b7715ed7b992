/*
 * Exception that records the ParameterBinder and MemberMap involved in a failure, together with
 * either a name or a value. The three constructors taking a CsvReader record a name and leave
 * value null, and the three taking a HostProvider record a value and leave name null. Within each
 * group, the constructors differ only in whether a message and an inner exception are passed to
 * the LookupException base.
 */
using System;

[Serializable]
internal sealed class ResolveException : LookupException
{
	private string name;

	private object value;

	private ParameterBinder source;

	private MemberMap context;

	/// <summary>
	/// The setters are private and are called only from constructors, so the fields stay fixed once
	/// construction ends.
	/// </summary>
	public ResolveException(ParameterBinder source, MemberMap context, string name, CsvReader reader) : base(reader)
	{
		this.SetSource(source);
		this.SetContext(context);
		this.SetName(name);
	}

	public ResolveException(ParameterBinder source, MemberMap context, object value, HostProvider provider) : base(provider)
	{
		this.SetSource(source);
		this.SetContext(context);
		this.SetValue(value);
	}

	public ResolveException(ParameterBinder source, MemberMap context, string name, CsvReader reader, string message) : base(reader, message)
	{
		this.SetSource(source);
		this.SetContext(context);
		this.SetName(name);
	}

	public ResolveException(ParameterBinder source, MemberMap context, object value, HostProvider provider, string message) : base(provider, message)
	{
		this.SetSource(source);
		this.SetContext(context);
		this.SetValue(value);
	}

	public ResolveException(ParameterBinder source, MemberMap context, string name, CsvReader reader, string message, Exception innerException) : base(reader, message, innerException)
	{
		this.SetSource(source);
		this.SetContext(context);
		this.SetName(name);
	}

	public ResolveException(ParameterBinder source, MemberMap context, object value, HostProvider provider, string message, Exception innerException) : base(provider, message, innerException)
	{
		this.SetSource(source);
		this.SetContext(context);
		this.SetValue(value);
	}

	public string GetName()
	{
		return this.name;
	}

	private void SetName(string name)
	{
		this.name = name;
	}

	/// <summary>
	/// Null when a CsvReader constructor was used; in the same way, GetName returns null for the
	/// HostProvider constructors.
	/// </summary>
	public object GetValue()
	{
		return this.value;
	}

	private void SetValue(object value)
	{
		this.value = value;
	}

	public ParameterBinder GetSource()
	{
		return this.source;
	}

	private void SetSource(ParameterBinder source)
	{
		this.source = source;
	}

	public MemberMap GetContext()
	{
		return this.context;
	}

	private void SetContext(MemberMap context)
	{
		this.context = context;
	}
}
