/*
 * Applies configured member values to an existing object through an Action<T> compiled once per
 * type. Apply takes the setter from a per-type cache on the evaluator's context and builds it on a
 * miss. BuildSetter first makes sure T has a class map. It then emits one assignment for each
 * member map that yields an expression, and one for each reference map the evaluator accepts,
 * where the referenced object is built from its owner's initializers.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Reflection;

internal sealed class PropertyInjector
{
    private readonly BindingEvaluator evaluator;

    private readonly ExpressionBuilder builder;

    public PropertyInjector(BindingEvaluator settings)
    {
        evaluator = settings;
        // The expression builder is created through the service locator and receives the same
        // settings object.
        builder = ServiceLocator.GetCurrent().CreateInstance<ExpressionBuilder>(new object[] { settings });
    }

    public void Apply<T>(T config)
    {
        try
        {
            GetOrCreateSetter<T>()(config);
        }
        catch (TargetInvocationException ex)
        {
            // Unwraps the reflection wrapper so callers see the exception raised inside the
            // setter.
            throw ex.InnerException;
        }
    }

    protected Action<T> GetOrCreateSetter<T>()
    {
        // The cache key is the static type T, so an object passed as its base type uses the base
        // type's setter.
        if (!evaluator.GetContext().writerCache.TryGetValue(typeof(T), out Delegate value))
        {
            Action<T> setter = BuildSetter<T>();
            value = setter;
            evaluator.GetContext().writerCache[typeof(T)] = setter;
        }
        return (Action<T>)value;
    }

    protected Action<T> BuildSetter<T>()
    {
        Type typeFromHandle = typeof(T);
        // The first time a type without a map is seen, a map is created for it and registered.
        if (evaluator.GetConfiguration().GetMaps()[typeFromHandle] == null)
        {
            evaluator.GetConfiguration().GetMaps().Register(evaluator.GetConfiguration().CreateMap(typeFromHandle));
        }
        ClassMapBase map = evaluator.GetConfiguration().GetMaps()[typeFromHandle];
        ParameterExpression parameterExpression = Expression.Parameter(typeFromHandle, StringTable.Lookup(1354042858));
        List<Expression> list = new List<Expression>();
        foreach (BindingTarget target in map.MemberMaps())
        {
            Expression right = builder.BuildExpression(target);
            // A member for which the builder returns null gets no assignment and keeps its current
            // value.
            if (right != null)
            {
                Expression.Parameter(ReflectionHelper2.GetMemberType(target.Data().GetMember()), StringTable.Lookup(1354042665));
                BinaryExpression item = Expression.Assign(Expression.MakeMemberAccess(parameterExpression, target.Data().GetMember()), right);
                list.Add(item);
            }
        }
        foreach (MemberBinder binder in map.ReferenceMaps())
        {
            // Reference members the evaluator rejects are skipped entirely.
            if (!evaluator.ShouldApply(binder))
            {
                continue;
            }
            List<MemberAssignment> initializers = new List<MemberAssignment>();
            builder.BuildExpression(binder.GetBinding().GetOwner(), initializers);
            BlockExpression expression = builder.BuildExpression(ReflectionHelper2.GetMemberType(binder.GetBinding().GetMember()), initializers);
            Expression.Parameter(ReflectionHelper2.GetMemberType(binder.GetBinding().GetMember()), StringTable.Lookup(1354042654));
            BinaryExpression item4 = Expression.Assign(Expression.MakeMemberAccess(parameterExpression, binder.GetBinding().GetMember()), expression);
            list.Add(item4);
        }
        // Expression.Block rejects an empty list, so a no-op keeps the lambda valid for a type
        // with nothing to assign.
        if (list.Count == 0)
        {
            list.Add(Expression.Empty());
        }
        // Compiled once per type; later Apply calls reuse it through the cache.
        return Expression.Lambda<Action<T>>(Expression.Block(list), parameterExpression).Compile();
    }
}
