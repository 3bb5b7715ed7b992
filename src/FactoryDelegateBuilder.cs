using System;
using System.Collections.Generic;
using System.Linq.Expressions;

/// <summary>
/// Creates records of a class: a new instance whose mapped members are set from the fields, by the
/// type's class map (one is made and registered for a type that has none).
/// </summary>
internal sealed class FactoryDelegateBuilder : ExpressionBuilderBase
{
    private readonly ExpressionBuilder builder;

    public FactoryDelegateBuilder(BindingEvaluator reader) : base(reader)
    {
        builder = ServiceLocator.GetCurrent().CreateInstance<ExpressionBuilder>(new object[] { reader });
    }

    protected override Delegate CreateDelegate(Type type)
    {
        IWriterConfiguration configuration = GetReader().GetConfiguration();
        if (configuration.GetMaps()[type] == null)
        {
            configuration.GetMaps().Register(configuration.CreateMap(type));
        }
        List<MemberAssignment> assignments = new List<MemberAssignment>();
        builder.BuildExpression(configuration.GetMaps()[type], assignments);
        if (assignments.Count == 0)
        {
            throw new ExpressionException(GetReader().GetContext(), "No members are mapped for type '" + type.FullName + "'.");
        }
        return Expression.Lambda(typeof(Func<>).MakeGenericType(type), builder.BuildExpression(type, assignments)).Compile();
    }
}
