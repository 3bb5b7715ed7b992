using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

/// <summary>
/// Builds the expressions that read a class map's members from the reader's current record: the
/// value of one member, the assignments of a whole map, and a new instance with them applied; and
/// for the record writers, the value of a member of a record.
/// </summary>
internal sealed class ExpressionBuilder
{
    private readonly BindingEvaluator reader;

    public ExpressionBuilder(BindingEvaluator reader)
    {
        this.reader = reader;
    }

    /// <summary>
    /// The member's value from its field, converted to the member's type; null for a member that
    /// isn't read (ignored, not settable, without converter, or its header is missing).
    /// </summary>
    public Expression BuildExpression(BindingTarget target)
    {
        MemberMap map = target.Data();
        Type memberType = ReflectionHelper2.GetMemberType(map.GetMember());
        Expression row = Expression.Constant(reader, typeof(Context));
        if (map.GetValueExpression() != null)
        {
            // The map converts the record itself.
            return Expression.Convert(Expression.Invoke(map.GetValueExpression(), row), memberType);
        }
        if (!reader.ShouldApply(target) || map.GetHandler() == null)
        {
            return null;
        }
        if (map.GetIsReadOnly())
        {
            // A constant value, whatever the field holds.
            return Expression.Convert(Expression.Constant(map.GetTag()), memberType);
        }
        int index = map.GetIndex();
        if (map.GetIsRequired() || reader.GetConfiguration().HasHeaderRecord() && !map.GetIsIgnored())
        {
            index = reader.GetFieldIndex(map.GetRegistry().ToArray(), map.GetOrder());
            if (index == -1)
            {
                return map.GetIsKey() ? Expression.Convert(Expression.Constant(map.GetDefaultValue()), memberType) : null;
            }
        }
        Expression field = Expression.Property(row, "Item", Expression.Constant(index));
        if (map.GetSetterExpression() != null)
        {
            // A field the member's validation rejects stops the record.
            ConstructorInfo error = typeof(DetailedException).GetConstructor(new Type[] { typeof(CsvReader), typeof(string) });
            field = Expression.Block(Expression.IfThen(Expression.IsFalse(Expression.Invoke(map.GetSetterExpression(), field)), Expression.Throw(Expression.New(error, Expression.Constant(reader.GetContext()), field))), field);
        }
        TypeHandler culture = new TypeHandler();
        culture.Culture(reader.GetConfiguration().GetCulture());
        map.SetOptions(TypeHandler.Merge(new TypeHandler[] { culture, reader.GetConfiguration().GetTypeConverterOptionsCache().Resolve(memberType), map.GetOptions() }));
        MethodInfo convert = typeof(ParameterBinder).GetMethod(nameof(ParameterBinder.ConvertFromString), new Type[] { typeof(string), typeof(Context), typeof(MemberMap) });
        Expression value = Expression.Convert(Expression.Call(Expression.Constant(map.GetHandler()), convert, field, row, Expression.Constant(map)), memberType);
        if (map.GetIsKey())
        {
            // An empty field takes the default.
            value = Expression.Condition(Expression.Equal(Expression.Coalesce(field, Expression.Constant(string.Empty)), Expression.Constant(string.Empty)), Expression.Convert(Expression.Constant(map.GetDefaultValue()), memberType), value);
        }
        return value;
    }

    /// <summary>
    /// Adds an assignment for every member of map that is read, and for every referenced member a
    /// new instance with the assignments of its own map.
    /// </summary>
    public void BuildExpression(ClassMapBase map, List<MemberAssignment> assignments)
    {
        foreach (BindingTarget target in map.MemberMaps())
        {
            Expression value = BuildExpression(target);
            if (value != null)
            {
                assignments.Add(Expression.Bind(target.Data().GetMember(), value));
            }
        }
        foreach (MemberBinder binder in map.ReferenceMaps())
        {
            if (!reader.ShouldApply(binder))
            {
                continue;
            }
            List<MemberAssignment> referenceAssignments = new List<MemberAssignment>();
            BuildExpression(binder.GetBinding().GetOwner(), referenceAssignments);
            assignments.Add(Expression.Bind(binder.GetBinding().GetMember(), BuildExpression(ReflectionHelper2.GetMemberType(binder.GetBinding().GetMember()), referenceAssignments)));
        }
    }

    /// <summary>
    /// The value of target's member read from record, an instance of map's type; a member of a
    /// referenced map is read through the member that references it, and is null where that is
    /// null. Null when neither map nor its references hold target.
    /// </summary>
    public Expression CreateGetMemberExpression(Expression record, ClassMapBase map, BindingTarget target)
    {
        if (map.MemberMaps().Contains(target))
        {
            return Expression.MakeMemberAccess(record, target.Data().GetMember());
        }
        foreach (MemberBinder binder in map.ReferenceMaps())
        {
            Expression reference = Expression.MakeMemberAccess(record, binder.GetBinding().GetMember());
            Expression value = CreateGetMemberExpression(reference, binder.GetBinding().GetOwner(), target);
            if (value == null)
            {
                continue;
            }
            if (reference.Type.IsValueType)
            {
                return value;
            }
            return Expression.Condition(Expression.Equal(reference, Expression.Constant(null)), Expression.Constant(null), Expression.Convert(value, typeof(object)));
        }
        return null;
    }

    /// <summary>
    /// A new instance of type with the assignments applied, as the block's value.
    /// </summary>
    public BlockExpression BuildExpression(Type type, List<MemberAssignment> assignments)
    {
        ParameterExpression instance = Expression.Variable(type, "instance");
        List<Expression> expressions = new List<Expression>();
        expressions.Add(Expression.Assign(instance, Expression.New(type)));
        expressions.AddRange(assignments.Select(assignment => Expression.Assign(Expression.MakeMemberAccess(instance, assignment.Member), assignment.Expression)));
        expressions.Add(instance);
        return Expression.Block(new ParameterExpression[] { instance }, expressions);
    }
}
