/*
 * Compiles a parameterless Func for the requested type. The Func reads the string at index 0
 * through an indexed string property of the reader, passes it to the converter handler resolved
 * for that type, and casts the result to the type.
 */
using System;
using System.Linq.Expressions;
using System.Reflection;

internal sealed class ExpressionDelegateFactory : ExpressionBuilderBase
{
    public ExpressionDelegateFactory(BindingEvaluator reader) : base(reader)
    {
    }

    protected override Delegate CreateDelegate(Type type)
    {
        MethodInfo getter = typeof(Context).GetProperty(StringTable.Lookup(1354042847), typeof(string), new Type[] { typeof(int) }).GetGetMethod();
        Expression expression = Expression.Call(Expression.Constant(GetReader()), getter, new Expression[] { Expression.Constant(0, typeof(int)) });

        // The reader and this map are embedded as constants, so the compiled delegate stays bound
        // to them. The map's options merge a culture-only handler first, then the options cached
        // for the type.
        MemberMap map = new MemberMap(null);
        map.SetIndex(0);
        map.SetHandler(GetReader().GetConfiguration().ConverterCache().ResolveHandler(type));

        TypeHandler parentHandler = new TypeHandler();
        parentHandler.Culture(GetReader().GetConfiguration().GetCulture());
        TypeHandler[] handlers = new TypeHandler[2];
        handlers[0] = parentHandler;
        handlers[1] = GetReader().GetConfiguration().GetTypeConverterOptionsCache().Resolve(type);
        map.SetOptions(TypeHandler.Merge(handlers));

        expression = Expression.Call(Expression.Constant(map.GetHandler()), StringTable.Lookup(1354042834), null,
            new Expression[] { expression, Expression.Constant(GetReader()), Expression.Constant(map) });
        expression = Expression.Convert(expression, type);
        return Expression.Lambda(typeof(Func<>).MakeGenericType(new Type[] { type }), expression).Compile();
    }
}
