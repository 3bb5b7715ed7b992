using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Reflection;

/// <summary>
/// Creates instances through ServiceLocator, and finds the members a mapping expression names.
/// </summary>
internal static class ArrayFactory
{
    public static T CreateInstance<T>(params object[] args)
    {
        return (T)CreateInstance(typeof(T), args);
    }

    public static object CreateInstance(Type type, params object[] args)
    {
        return ServiceLocator.GetCurrent().CreateInstance(type, args);
    }

    /// <summary>
    /// The last member of the expression, e.g. C for x => x.A.C; it must be a property or a field.
    /// </summary>
    public static MemberInfo GetMemberInfo<TModel, TProperty>(Expression<Func<TModel, TProperty>> expression)
    {
        MemberInfo member = GetMemberExpression(expression.Body).Member;
        if (member is PropertyInfo || member is FieldInfo)
        {
            return member;
        }
        throw new ConverterException("'" + member.Name + "' is not a member.");
    }

    /// <summary>
    /// Every member of the chain, the outermost on top: x => x.A.C gives A over C.
    /// </summary>
    public static Stack<MemberInfo> GetMemberChain<TModel, TProperty>(Expression<Func<TModel, TProperty>> expression)
    {
        Stack<MemberInfo> stack = new Stack<MemberInfo>();
        Expression current = expression.Body;
        MemberExpression memberExpression;
        while ((memberExpression = GetMemberExpression(current)) != null)
        {
            stack.Push(memberExpression.Member);
            current = memberExpression.Expression;
        }
        return stack;
    }

    /// <summary>
    /// A boxing conversion around the member access (x => (object)x.A) is looked through.
    /// </summary>
    private static MemberExpression GetMemberExpression(Expression expression)
    {
        if (expression.NodeType == ExpressionType.Convert)
        {
            return ((UnaryExpression)expression).Operand as MemberExpression;
        }
        return expression as MemberExpression;
    }
}
