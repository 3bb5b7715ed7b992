/*
 * Attribute storing one byte of flags set by its constructor; it may appear once per type, method,
 * module or delegate and is not inherited.
 */
using System;

[AttributeUsage(AttributeTargets.Module | AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Method | AttributeTargets.Interface | AttributeTargets.Delegate, AllowMultiple = false, Inherited = false)]
internal sealed class ScopeAttribute : Attribute
{
    public readonly byte Scope;

    public ScopeAttribute(byte flags)
    {
        Scope = flags;
    }
}
