/*
 * Wraps one reflected method parameter with its binder, display name, value handler and binding
 * position. LocalizedException.Create builds an exception whose message comes from the string
 * table.
 */
using System;
using System.Reflection;

[Serializable]
internal sealed partial class LocalizedException : Exception
{
	internal static LocalizedException Create()
	{
		return new LocalizedException(StringTable.Lookup(1354052068));
	}
}

internal sealed class ParameterBinding
{
	private ParameterInfo parameterInfo;

	private ParameterBinder binding;

	private string displayName;

	/// <summary>
	/// Each binding starts with its own new TypeHandler, which SetValueCache can replace.
	/// </summary>
	private TypeHandler valueCache = new TypeHandler();

	/// <summary>
	/// Starts at -1 until SetBindingIndex assigns a position.
	/// </summary>
	private int bindingIndex = -1;

	public ParameterBinding(ParameterInfo parameter)
	{
		SetParameterInfo(parameter);
	}

	public ParameterInfo GetParameterInfo()
	{
		return parameterInfo;
	}

	private void SetParameterInfo(ParameterInfo parameter)
	{
		parameterInfo = parameter;
	}

	public ParameterBinder GetBinding()
	{
		return binding;
	}

	public void SetBinding(ParameterBinder value)
	{
		binding = value;
	}

	public TypeHandler GetValueCache()
	{
		return valueCache;
	}

	public void SetValueCache(TypeHandler value)
	{
		valueCache = value;
	}

	public int GetBindingIndex()
	{
		return bindingIndex;
	}

	public void SetBindingIndex(int value)
	{
		bindingIndex = value;
	}

	public string GetDisplayName()
	{
		return displayName;
	}

	public void SetDisplayName(string value)
	{
		displayName = value;
	}
}
