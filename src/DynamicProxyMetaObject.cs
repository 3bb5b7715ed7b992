/*
 * Binds dynamic operations on a T by routing each one to the matching method of a
 * DynamicForwarder<T>, but only if the forwarder's runtime type overrides that method; otherwise
 * the base DynamicMetaObject behaviour applies. Each bound expression calls the forwarder method
 * and tests its bool result. True selects the forwarder's outcome, and false selects the binder's
 * own fallback, which is built beforehand. Three builders cover operations that return a value,
 * operations whose result is the assigned value, and operations with no result. Every rule is
 * restricted to the target's type, or to null.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using System.Linq.Expressions;

internal sealed partial class DynamicProxyMetaObject<T> : DynamicMetaObject
{
    /// <summary>
    /// Embedded as a constant in every generated expression, so each cached rule calls this same
    /// forwarder instance.
    /// </summary>
    private readonly DynamicForwarder<T> _forwarder;

    internal DynamicProxyMetaObject(Expression expression, T value, DynamicForwarder<T> forwarder)
        : base(expression, BindingRestrictions.Empty, value)
    {
        _forwarder = forwarder;
    }

    /// <summary>
    /// Compares the forwarder's runtime type with DynamicForwarder&lt;T&gt; by method name, so any
    /// operation the forwarder leaves alone stays on the default binding path.
    /// </summary>
    private bool IsOverridden(string method)
    {
        return ReflectionHelper3.IsMethodOverridden(_forwarder.GetType(), typeof(DynamicForwarder<T>), method);
    }

    public override DynamicMetaObject BindGetMember(GetMemberBinder binder)
    {
        if (!IsOverridden(StringTable.Lookup(1354089634)))
        {
            return base.BindGetMember(binder);
        }

        return CallMethodWithResult(StringTable.Lookup(1354089634), binder, NoArgs(),
            e => binder.FallbackGetMember(this, e), null);
    }

    public override DynamicMetaObject BindSetMember(SetMemberBinder binder, DynamicMetaObject value)
    {
        if (!IsOverridden(StringTable.Lookup(1354089613)))
        {
            return base.BindSetMember(binder, value);
        }

        // The assigned value is the last argument, so CallMethodReturnLast makes it the result of
        // the set when the forwarder accepts it.
        return CallMethodReturnLast(StringTable.Lookup(1354089613), binder, GetArgs(new[] { value }),
            e => binder.FallbackSetMember(this, value, e));
    }

    public override DynamicMetaObject BindDeleteMember(DeleteMemberBinder binder)
    {
        if (!IsOverridden(StringTable.Lookup(1354089592)))
        {
            return base.BindDeleteMember(binder);
        }

        return CallMethodNoResult(StringTable.Lookup(1354089592), binder, NoArgs(),
            e => binder.FallbackDeleteMember(this, e));
    }

    public override DynamicMetaObject BindConvert(ConvertBinder binder)
    {
        if (!IsOverridden(StringTable.Lookup(1354089574)))
        {
            return base.BindConvert(binder);
        }

        return CallMethodWithResult(StringTable.Lookup(1354089574), binder, NoArgs(),
            e => binder.FallbackConvert(this, e), null);
    }

    public override DynamicMetaObject BindInvokeMember(InvokeMemberBinder binder, DynamicMetaObject[] args)
    {
        if (!IsOverridden(StringTable.Lookup(1354089559)))
        {
            return base.BindInvokeMember(binder, args);
        }

        Fallback fallback = e => binder.FallbackInvokeMember(this, args, e);

        // This is a two-step lookup. The invoke-member method is tried first. If it returns false,
        // the method that BindGetMember uses is called through a GetBinderAdapter, and a value it
        // yields is invoked with the original arguments through binder.FallbackInvoke. If both
        // return false, the plain FallbackInvokeMember result applies.
        return BuildCallMethodWithResult(StringTable.Lookup(1354089559), binder, GetArgArray(args),
            BuildCallMethodWithResult(StringTable.Lookup(1354089634), new GetBinderAdapter(binder), NoArgs(),
                fallback(null), e => binder.FallbackInvoke(e, args, null)),
            null);
    }

    public override DynamicMetaObject BindCreateInstance(CreateInstanceBinder binder, DynamicMetaObject[] args)
    {
        if (!IsOverridden(StringTable.Lookup(1354089533)))
        {
            return base.BindCreateInstance(binder, args);
        }

        return CallMethodWithResult(StringTable.Lookup(1354089533), binder, GetArgArray(args),
            e => binder.FallbackCreateInstance(this, args, e), null);
    }

    public override DynamicMetaObject BindInvoke(InvokeBinder binder, DynamicMetaObject[] args)
    {
        if (!IsOverridden(StringTable.Lookup(1354089509)))
        {
            return base.BindInvoke(binder, args);
        }

        return CallMethodWithResult(StringTable.Lookup(1354089509), binder, GetArgArray(args),
            e => binder.FallbackInvoke(this, args, e), null);
    }

    public override DynamicMetaObject BindBinaryOperation(BinaryOperationBinder binder, DynamicMetaObject arg)
    {
        if (!IsOverridden(StringTable.Lookup(1354089493)))
        {
            return base.BindBinaryOperation(binder, arg);
        }

        return CallMethodWithResult(StringTable.Lookup(1354089493), binder, GetArgs(new[] { arg }),
            e => binder.FallbackBinaryOperation(this, arg, e), null);
    }

    public override DynamicMetaObject BindUnaryOperation(UnaryOperationBinder binder)
    {
        if (!IsOverridden(StringTable.Lookup(1354089982)))
        {
            return base.BindUnaryOperation(binder);
        }

        return CallMethodWithResult(StringTable.Lookup(1354089982), binder, NoArgs(),
            e => binder.FallbackUnaryOperation(this, e), null);
    }

    public override DynamicMetaObject BindGetIndex(GetIndexBinder binder, DynamicMetaObject[] indexes)
    {
        if (!IsOverridden(StringTable.Lookup(1354089958)))
        {
            return base.BindGetIndex(binder, indexes);
        }

        return CallMethodWithResult(StringTable.Lookup(1354089958), binder, GetArgArray(indexes),
            e => binder.FallbackGetIndex(this, indexes, e), null);
    }

    public override DynamicMetaObject BindSetIndex(SetIndexBinder binder, DynamicMetaObject[] indexes, DynamicMetaObject value)
    {
        if (!IsOverridden(StringTable.Lookup(1354089936)))
        {
            return base.BindSetIndex(binder, indexes, value);
        }

        return CallMethodReturnLast(StringTable.Lookup(1354089936), binder, GetArgArray(indexes, value),
            e => binder.FallbackSetIndex(this, indexes, value, e));
    }

    public override DynamicMetaObject BindDeleteIndex(DeleteIndexBinder binder, DynamicMetaObject[] indexes)
    {
        if (!IsOverridden(StringTable.Lookup(1354089922)))
        {
            return base.BindDeleteIndex(binder, indexes);
        }

        return CallMethodNoResult(StringTable.Lookup(1354089922), binder, GetArgArray(indexes),
            e => binder.FallbackDeleteIndex(this, indexes, e));
    }

    /// <summary>
    /// Shared empty argument list for operations whose only inputs are the target and the binder.
    /// </summary>
    private static Expression[] NoArgs()
    {
        return CollectionHelper.EmptyArray<Expression>();
    }

    /// <summary>
    /// Value-type arguments are boxed with an explicit Convert, because NewArrayInit over object
    /// requires elements that are reference-assignable to object.
    /// </summary>
    private static IEnumerable<Expression> GetArgs(DynamicMetaObject[] args)
    {
        return args.Select(arg => ReflectionHelper.IsValueType(arg.Expression.Type)
            ? Expression.Convert(arg.Expression, typeof(object))
            : arg.Expression);
    }

    /// <summary>
    /// Packs every argument into one object[] expression, so the forwarder method receives them as
    /// a single array parameter.
    /// </summary>
    private static Expression[] GetArgArray(DynamicMetaObject[] args)
    {
        return new Expression[] { Expression.NewArrayInit(typeof(object), GetArgs(args)) };
    }

    /// <summary>
    /// Builds the same array, followed by the assigned value boxed on its own. The value stays last
    /// so that CallMethodReturnLast can capture it.
    /// </summary>
    private static Expression[] GetArgArray(DynamicMetaObject[] args, DynamicMetaObject value)
    {
        Expression valueExpression = value.Expression;
        return new Expression[]
        {
            Expression.NewArrayInit(typeof(object), GetArgs(args)),
            ReflectionHelper.IsValueType(valueExpression.Type)
                ? Expression.Convert(valueExpression, typeof(object))
                : valueExpression
        };
    }

    /// <summary>
    /// Walks up the binder's base types until ReflectionHelper reports one as visible, and uses
    /// that type as the constant's static type. The constant still holds the binder instance
    /// itself.
    /// </summary>
    private static ConstantExpression Constant(DynamicMetaObjectBinder binder)
    {
        Type binderType = binder.GetType();
        while (!ReflectionHelper.IsVisible(binderType))
        {
            binderType = ReflectionHelper.GetBaseType(binderType);
        }

        return Expression.Constant(binder, binderType);
    }

    private DynamicMetaObject CallMethodWithResult(string methodName, DynamicMetaObjectBinder binder, IEnumerable<Expression> args, Fallback fallback, Fallback fallbackInvoke)
    {
        // The fallback is built eagerly with no error suggestion, and its expression becomes the
        // false branch of the condition.
        DynamicMetaObject fallbackResult = fallback(null);
        return BuildCallMethodWithResult(methodName, binder, args, fallbackResult, fallbackInvoke);
    }

    private DynamicMetaObject BuildCallMethodWithResult(string methodName, DynamicMetaObjectBinder binder, IEnumerable<Expression> args, DynamicMetaObject fallbackResult, Fallback fallbackInvoke)
    {
        // Block-local variable passed as the forwarder method's final argument. The true branch
        // yields its value.
        ParameterExpression result = Expression.Parameter(typeof(object), null);

        IList<Expression> callArgs = new List<Expression>();
        // Every forwarder call takes its arguments in this order: the target cast to T, the binder
        // constant, the operation's arguments, and here the result variable.
        callArgs.Add(Expression.Convert(Expression, typeof(T)));
        callArgs.Add(Constant(binder));
        CollectionHelper.AddRange(callArgs, args);
        callArgs.Add(result);

        DynamicMetaObject resultMetaObject = new DynamicMetaObject(result, BindingRestrictions.Empty);

        // Both branches of the condition must have binder.ReturnType, so the object result is
        // converted; for example, a binder that returns int gets Convert(result, int).
        if (binder.ReturnType != typeof(object))
        {
            resultMetaObject = new DynamicMetaObject(
                Expression.Convert(resultMetaObject.Expression, binder.ReturnType),
                resultMetaObject.Restrictions);
        }

        // Lets the caller post-process the result. BindInvokeMember uses this to invoke a fetched
        // member value.
        if (fallbackInvoke != null)
        {
            resultMetaObject = fallbackInvoke(resultMetaObject);
        }

        // The target's type check is merged with the restrictions of both branches, so the cached
        // rule is reused only while all of them hold.
        return new DynamicMetaObject(
            Expression.Block(
                new[] { result },
                Expression.Condition(
                    Expression.Call(Expression.Constant(_forwarder), typeof(DynamicForwarder<T>).GetMethod(methodName), callArgs),
                    resultMetaObject.Expression,
                    fallbackResult.Expression,
                    binder.ReturnType)),
            GetRestrictions().Merge(resultMetaObject.Restrictions).Merge(fallbackResult.Restrictions));
    }

    private DynamicMetaObject CallMethodReturnLast(string methodName, DynamicMetaObjectBinder binder, IEnumerable<Expression> args, Fallback fallback)
    {
        DynamicMetaObject fallbackResult = fallback(null);
        ParameterExpression result = Expression.Parameter(typeof(object), null);

        IList<Expression> callArgs = new List<Expression>();
        callArgs.Add(Expression.Convert(Expression, typeof(T)));
        callArgs.Add(Constant(binder));
        CollectionHelper.AddRange(callArgs, args);
        // The last argument is replaced by an assignment into result, so the value handed to the
        // forwarder is also what the true branch yields.
        callArgs[callArgs.Count - 1] = Expression.Assign(result, callArgs[callArgs.Count - 1]);

        return new DynamicMetaObject(
            Expression.Block(
                new[] { result },
                Expression.Condition(
                    Expression.Call(Expression.Constant(_forwarder), typeof(DynamicForwarder<T>).GetMethod(methodName), callArgs),
                    result,
                    fallbackResult.Expression,
                    typeof(object))),
            GetRestrictions().Merge(fallbackResult.Restrictions));
    }

    /// <summary>
    /// Used for deletes. A true return yields an empty void expression, and false runs the binder's
    /// fallback.
    /// </summary>
    private DynamicMetaObject CallMethodNoResult(string methodName, DynamicMetaObjectBinder binder, Expression[] args, Fallback fallback)
    {
        DynamicMetaObject fallbackResult = fallback(null);

        IList<Expression> callArgs = new List<Expression>();
        callArgs.Add(Expression.Convert(Expression, typeof(T)));
        callArgs.Add(Constant(binder));
        CollectionHelper.AddRange(callArgs, args);

        return new DynamicMetaObject(
            Expression.Condition(
                Expression.Call(Expression.Constant(_forwarder), typeof(DynamicForwarder<T>).GetMethod(methodName), callArgs),
                Expression.Empty(),
                fallbackResult.Expression,
                typeof(void)),
            GetRestrictions().Merge(fallbackResult.Restrictions));
    }

    /// <summary>
    /// A null value has no runtime type to test, so it gets an instance restriction on null. Any
    /// other value is restricted to LimitType.
    /// </summary>
    private BindingRestrictions GetRestrictions()
    {
        if (Value == null && HasValue)
        {
            return BindingRestrictions.GetInstanceRestriction(Expression, null);
        }

        return BindingRestrictions.GetTypeRestriction(Expression, LimitType);
    }

    /// <summary>
    /// Member names come from the forwarder, for the current value cast to T.
    /// </summary>
    public override IEnumerable<string> GetDynamicMemberNames()
    {
        return _forwarder.GetDynamicMemberNames((T)Value);
    }
}
