using System;
using System.Runtime.CompilerServices;
using Microsoft.CSharp.RuntimeBinder;

/// <summary>
/// Makes the C# runtime binders for reading and writing a member of a dynamic object by name.
/// </summary>
internal sealed class MemberBinderFactory
{
    internal static readonly MemberBinderFactory Instance = new MemberBinderFactory();

    public CallSiteBinder GetMember(string name, Type context)
    {
        return Binder.GetMember(CSharpBinderFlags.None, name, context, new[] { CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null) });
    }

    public CallSiteBinder SetMember(string name, Type context)
    {
        return Binder.SetMember(CSharpBinderFlags.None, name, context, new[]
        {
            CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null),
            CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType | CSharpArgumentInfoFlags.Constant, null)
        });
    }
}
