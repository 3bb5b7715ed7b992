/*
 * Builds one write delegate per value type by compiling expression trees over the members of a
 * registered map. ActionBinder extends ObjectWriter, and CreateHandler is its one override. It
 * first makes sure a map exists for the value's runtime type and copies that map's members into a
 * SortedItemList. Each member becomes a small compiled lambda. The lambda reads a value through a
 * getter expression, a constant tag, or the member itself plus its handler's ConvertToString. It
 * then passes that value to a serializer method whose name comes from StringTable.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Reflection;
using System.Linq.Expressions;

sealed class ActionBinder : ObjectWriter
{
    public ActionBinder(TableTextWriter writer) : base(writer)
    {
    }

    /// <summary>
    /// Compiles one Action&lt;T&gt; per bound member of the runtime type of value, each handing one
    /// member's value to the same writer method, then combines them; with no actions, a no-op delegate
    /// is returned.
    /// </summary>
    protected override Action<T> CreateHandler<T>(T value)
    {
        Expression valueExpression;
        Expression callExpression;
        // The runtime type can be narrower than T. The lambda parameter stays typed as T and is
        // cast to this type below, so member access compiles against the real type.
        Type type = Serializer().GetValueType<T>(value);

        if (Serializer().Options().GetMaps()[type] == null)
        {
            Serializer().Options().GetMaps().Register(
                Serializer().Options().CreateMap(type));

        }



        ParameterExpression parameter = Expression.Parameter(typeof(T), StringTable.Lookup(1354042858));
        UnaryExpression converted = Expression.Convert(parameter, type);


        SortedItemList members = new SortedItemList();
        members.AddFrom(Serializer().Options().GetMaps()[type]);
        // A map with no members is treated as an error rather than producing a delegate that
        // writes nothing.
        if (members.Count == 0)
            throw new WriterException(Serializer().GetContext(), StringTable.Lookup(1354042733) + type.FullName + StringTable.Lookup(1354040338));

        List<Action<T>> actions = new List<Action<T>>();

        foreach (BindingTarget target in members)
        {
            // A getter expression takes precedence over everything else. Its result goes straight
            // to the serializer method with no handler conversion and no null check.
            if (target.Data().GetGetterExpression() != null)
            {

                InvocationExpression invoke = Expression.Invoke(target.Data().GetGetterExpression(), converted);
                callExpression = invoke;
                // Expression.Call by name with no type arguments binds to a method on the
                // serializer's runtime type. The serializer is embedded as a constant, so the
                // compiled delegate stays tied to this serializer instance.
                MethodCallExpression call = Expression.Call(Expression.Constant(Serializer()), StringTable.Lookup(1354042695), null, callExpression);
                callExpression = call;
                actions.Add(Expression.Lambda<Action<T>>(callExpression, parameter).Compile());
            }
            else if (Serializer().CanWrite(target))
            {
                // Read-only members write their tag instead of reading the instance. With no tag
                // they write an empty string.
                if (target.Data().GetIsReadOnly())
                {
                    if (target.Data().GetTag() == null)
                    {
                        valueExpression = Expression.Constant(string.Empty);
                    }
                    else
                    {
                        valueExpression = Expression.Constant(target.Data().GetTag());

                        // The converter is chosen once, when the handler is built, from the tag's
                        // runtime type, not on each call.
                        ConstantExpression converter = Expression.Constant(Serializer().Options().ConverterCache().ResolveHandler(target.Data().GetTag().GetType()));

                        MethodInfo bindMethod = typeof(ParameterBinder).GetMethod("ConvertToString", new Type[] { typeof(object), typeof(Target), typeof(MemberMap) });
                        valueExpression = Expression.Convert(valueExpression, typeof(object));
                        valueExpression = Expression.Call(converter, bindMethod, valueExpression,
                                Expression.Constant(Serializer()),
                                Expression.Constant(target.Data()));
                    }
                }
                else
                {
                    if (target.Data().GetHandler() == null)
                    {
                        // A writable member with no handler gets no action at all, so it is
                        // silently left out of the output.
                        continue;
                    }

                    valueExpression = Expressions().CreateGetMemberExpression(converted,
                        Serializer().Options().GetMaps()[type], target);


                    ConstantExpression handler = Expression.Constant(target.Data().GetHandler());

                    MemberMap map = target.Data();
                    // Merges three option sets: one carrying the serializer culture, the cached
                    // options for the member's type, and the member's own options. The result is
                    // stored back on the map, so building a handler changes the map's options.
                    TypeHandler[] options = new TypeHandler[3];
                    TypeHandler defaultOptions = new TypeHandler();
                    defaultOptions.Culture(Serializer().Options().GetCulture());
                    options[0] = defaultOptions;
                    options[1] = Serializer().Options().GetTypeConverterOptionsCache().Resolve(ReflectionHelper2.GetMemberType(map.GetMember()));
                    options[2] = map.GetOptions();
                    map.SetOptions(TypeHandler.Merge(options));

                    MethodInfo bindMethod = typeof(ParameterBinder).GetMethod("ConvertToString", new Type[] { typeof(object), typeof(Target), typeof(MemberMap) });
                    valueExpression = Expression.Convert(valueExpression, typeof(object));
                    valueExpression = Expression.Call(handler, bindMethod, valueExpression,
                            Expression.Constant(Serializer()),
                            Expression.Constant(target.Data()));



                    // For reference types, a null instance yields an empty string, so the member
                    // read is never attempted on null.
                    if (type.GetTypeInfo().IsClass)
                        valueExpression = Expression.Condition(
                            Expression.Equal(converted, Expression.Constant(null)),
                            Expression.Constant(string.Empty),
                            valueExpression
                        );


                }

                MethodCallExpression call = Expression.Call(Expression.Constant(Serializer()), StringTable.Lookup(1354042695), null, valueExpression);

                actions.Add(Expression.Lambda<Action<T>>(call, parameter).Compile());

            }

        }

        // If CombineDelegates returns null, an empty delegate is substituted so callers can always
        // invoke the result.
        return CombineDelegates<T>(actions) ?? delegate { };
    }
}
