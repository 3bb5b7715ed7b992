using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Reflection;
using System.Linq.Expressions;

sealed class ActionBinder : bi
{
    /// <summary>
    /// Compiles one Action&lt;T&gt; per bound member of the runtime type of value, each handing one
    /// member's value to the same bzi() call, then combines them; with no actions, a no-op delegate
    /// is returned.
    /// </summary>
    protected override Action<T> BuildActions<T>(T value)
    {
        Expression valueExpression;
        Expression callExpression;
        Type type = bzi().__n3301d5af7447fbe0696b7b0a<T>(value);

        // Registers the runtime type on first use, since the member list below is read from that
        // registry.
        if (bzi().__n0988b77d90ccb72dad16911f().__n2263e98fcf98d701d5b835e0().__n864c640a3874d16058840ec5()[type] == null)
        {
            bzi().__n0988b77d90ccb72dad16911f().__n2263e98fcf98d701d5b835e0().__n864c640a3874d16058840ec5().__nb6857bf4426eba792648b9c5(
                bzi().__n0988b77d90ccb72dad16911f().__n2263e98fcf98d701d5b835e0().__n68f7fcbe9991af0d8e074eb1(type));

        }



        ParameterExpression parameter = Expression.Parameter(typeof(T), StringTable.Lookup(1354042858));
        UnaryExpression converted = Expression.Convert(parameter, type);


        SortedItemList members = new SortedItemList();
        members.AddFrom(bzi().__n0988b77d90ccb72dad16911f().__n2263e98fcf98d701d5b835e0().__n864c640a3874d16058840ec5()[type]);
        // A type with no bound members is an error rather than an empty action.
        if (members.Count == 0)
            throw new tp(bzi().__n0988b77d90ccb72dad16911f(), StringTable.Lookup(1354042733) + type.FullName + StringTable.Lookup(1354040338));

        List<Action<T>> actions = new List<Action<T>>();

        foreach (BindingTarget target in members)
        {
            // A member with its own getter expression uses it directly and skips the handler and
            // tag paths.
            if (target.__nbe0432c247f460e288d62cce().GetGetterExpression() != null)
            {

                InvocationExpression invoke = Expression.Invoke(target.__nbe0432c247f460e288d62cce().GetGetterExpression(), converted);
                callExpression = invoke;
                MethodCallExpression call = Expression.Call((Expression)Expression.Constant(bzi()), StringTable.Lookup(1354042695), null, callExpression);
                callExpression = call;
                actions.Add(Expression.Lambda<Action<T>>(callExpression, parameter).Compile());
            }
            else if (bzi().__n3301d5af7447fbe0696b7b0a(target))
            {
                if (target.__nbe0432c247f460e288d62cce().GetIsReadOnly())
                {
                    // A null tag writes an empty string; otherwise the tag goes through the
                    // converter registered for its type.
                    if (target.__nbe0432c247f460e288d62cce().GetTag() == null)
                    {
                        valueExpression = Expression.Constant(string.Empty);
                    }
                    else
                    {
                        valueExpression = Expression.Constant(target.__nbe0432c247f460e288d62cce().GetTag());

                        ConstantExpression converter = Expression.Constant(bzi().__n0988b77d90ccb72dad16911f().__n864c640a3874d16058840ec5().qga(target.__nbe0432c247f460e288d62cce().GetTag().GetType()));

                        MethodInfo bindMethod = typeof(ParameterBinder).GetMethod("__n7c63e75336e51cf9e6cd47b6", new Type[] { typeof(object), typeof(Target), typeof(MemberMap) });
                        valueExpression = Expression.Convert(valueExpression, typeof(object));
                        valueExpression = Expression.Call((Expression)converter, bindMethod, valueExpression,
                                (Expression)Expression.Constant(bzi()),
                                (Expression)Expression.Constant(target.__nbe0432c247f460e288d62cce()));
                    }
                }
                else
                {
                    // Members with neither getter nor handler are skipped and produce no action.
                    if (target.__nbe0432c247f460e288d62cce().GetHandler() == null)
                    {
                        continue;
                    }

                    valueExpression = pie().__nab6edbe6477cfadf9fcf9064(converted,
                        bzi().__n0988b77d90ccb72dad16911f().__n2263e98fcf98d701d5b835e0().__n864c640a3874d16058840ec5()[type], target);


                    ConstantExpression handler = Expression.Constant(target.__nbe0432c247f460e288d62cce().GetHandler());

                    MemberMap map = target.__nbe0432c247f460e288d62cce();
                    // Options merge from defaults, then the type registered for the member, then
                    // the member's own settings, and the result is written back to the map, so
                    // this runs once per build and changes shared state.
                    TypeHandler[] options = new TypeHandler[3];
                    TypeHandler defaultOptions = new TypeHandler();
                    defaultOptions.Culture(bzi().__n0988b77d90ccb72dad16911f().__n2263e98fcf98d701d5b835e0().__n864c640a3874d16058840ec5());
                    options[0] = defaultOptions;
                    options[1] = bzi().__n0988b77d90ccb72dad16911f().__n2263e98fcf98d701d5b835e0().__n864c640a3874d16058840ec5().rby(ReflectionHelper2.GetMemberType(map.GetMember()));
                    options[2] = map.GetOptions();
                    map.SetOptions(TypeHandler.Merge(options));

                    MethodInfo bindMethod = typeof(ParameterBinder).GetMethod("__n7c63e75336e51cf9e6cd47b6", new Type[] { typeof(object), typeof(Target), typeof(MemberMap) });
                    valueExpression = Expression.Convert(valueExpression, typeof(object));
                    valueExpression = Expression.Call((Expression)handler, bindMethod, valueExpression,
                            (Expression)Expression.Constant(bzi()),
                            (Expression)Expression.Constant(target.__nbe0432c247f460e288d62cce()));



                    // For reference types a null instance writes an empty string instead of
                    // reading members from null.
                    if (type.GetTypeInfo().IsClass)
                        valueExpression = Expression.Condition(
                            Expression.Equal(converted, Expression.Constant(null)),
                            Expression.Constant(string.Empty),
                            valueExpression
                        );


                }

                MethodCallExpression call = Expression.Call((Expression)Expression.Constant(bzi()), StringTable.Lookup(1354042695), null, valueExpression);

                actions.Add(Expression.Lambda<Action<T>>(call, parameter).Compile());

            }

        }

        return __n63745698b44e5aecbe2532b9<T>(actions) ?? delegate { };
    }
}
