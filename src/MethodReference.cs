/*
 * Wraps a reflected method as an ObjectWrapper of kind 17, exposing the MethodBase as the untyped
 * value through GetValue and SetValue.
 */
using System;
using System.Reflection;

/// <summary>
/// Wraps a reflected method.
/// </summary>
internal sealed class MethodReference : ObjectWrapper
{
    private MethodBase method;

    public MethodReference() : base(17)
    {
    }

    public MethodBase Method()
    {
        return this.method;
    }

    public void Method(MethodBase value)
    {
        this.method = value;
    }

    public IntPtr FunctionPointer()
    {
        return this.Method().MethodHandle.GetFunctionPointer();
    }

    public override object GetValue()
    {
        return this.Method();
    }

    public override void SetValue(object value)
    {
        this.Method((MethodBase)value);
    }

    public override ObjectWrapper Merge(ObjectWrapper other)
    {
        this.SetTargetType(other.GetTargetType());
        // Only another method wrapper can be merged; the target type is copied before this check,
        // so it has already changed when the exception is thrown.
        if (other.GetKind() == 17)
        {
            this.Method(((MethodReference)other).Method());
        }
        else
        {
            throw new ArgumentOutOfRangeException();
        }

        return this;
    }

    public override ObjectWrapper Clone()
    {
        var clone = new MethodReference();
        // The clone shares the same MethodBase object and takes the same target type.
        clone.Method(this.method);
        clone.SetTargetType(this.GetTargetType());
        return clone;
    }
}
