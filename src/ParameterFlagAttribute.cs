using System;

/// <summary>
/// Marks a bool parameter: when it has the given value the method does not return normally.
/// Read by analysers only.
/// </summary>
[AttributeUsage(AttributeTargets.Parameter, Inherited = false)]
internal sealed class ParameterFlagAttribute : Attribute
{
    public ParameterFlagAttribute(bool parameterValue)
    {
        ParameterValue = parameterValue;
    }

    public bool ParameterValue { get; }
}
