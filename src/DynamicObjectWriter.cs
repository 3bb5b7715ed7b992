using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using Microsoft.CSharp.RuntimeBinder;

/// <summary>
/// Writes a dynamic record (one that isn't an ExpandoObject): the value of every member it names,
/// ordered by name when a comparer is set. The names are asked of each record, so records of one
/// type may differ.
/// </summary>
internal sealed class DynamicObjectWriter : ObjectWriter
{
    public DynamicObjectWriter(TableTextWriter writer) : base(writer)
    {
    }

    protected override Action<T> CreateHandler<T>(T value)
    {
        return item =>
        {
            IDynamicMetaObjectProvider provider = (IDynamicMetaObjectProvider)item;
            IEnumerable<string> names = provider.GetMetaObject(Expression.Constant(provider)).GetDynamicMemberNames();
            if (Serializer().Options().KeyComparer() != null)
            {
                names = names.OrderBy(name => name, Serializer().Options().KeyComparer());
            }
            foreach (string name in names)
            {
                CallSiteBinder binder = Binder.GetMember(CSharpBinderFlags.None, name, typeof(DynamicObjectWriter), new[] { CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null) });
                CallSite<Func<CallSite, object, object>> site = CallSite<Func<CallSite, object, object>>.Create(binder);
                Serializer().WriteField<object>(site.Target(site, provider));
            }
        };
    }
}
