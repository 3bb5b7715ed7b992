using System;

/// <summary>
/// Marks an out parameter that is set to a non-null value when the method returns the given value.
/// Read by analysers only.
/// </summary>
[AttributeUsage(AttributeTargets.Parameter, Inherited = false)]
internal sealed class ParameterFlagAttribute2 : Attribute
{
    public ParameterFlagAttribute2(bool returnValue)
    {
        ReturnValue = returnValue;
    }

    public bool ReturnValue { get; }
}
