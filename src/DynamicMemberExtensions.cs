/*
 * Returns the dynamic member names an IDynamicMetaObjectProvider reports, by wrapping the provider
 * in a constant expression to get its DynamicMetaObject and asking that object for its names.
 */
using System.Collections.Generic;
using System.Dynamic;
using System.Linq.Expressions;

internal static class DynamicMemberExtensions
{
    public static IEnumerable<string> GetDynamicMemberNames2(this IDynamicMetaObjectProvider dynamicProvider)
    {
        DynamicMetaObject metaObject = dynamicProvider.GetMetaObject(Expression.Constant(dynamicProvider));
        return metaObject.GetDynamicMemberNames();
    }
}
