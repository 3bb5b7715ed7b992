/*
 * Creates a new builder for each call, all sharing one evaluator: object gets
 * ExpandoRecordFactory, primitives get ExpressionDelegateFactory, and every other type gets
 * FactoryDelegateBuilder.
 */
using System;
using System.Reflection;

internal sealed class SerializerFactory
{
	private readonly BindingEvaluator evaluator;

	public SerializerFactory(BindingEvaluator evaluator)
	{
		this.evaluator = evaluator;
	}

	public ExpressionBuilderBase CreateConverter(Type type)
	{
		if (type == typeof(object))
		{
			return new ExpandoRecordFactory(evaluator);
		}
		if (type.GetTypeInfo().IsPrimitive)
		{
			return new ExpressionDelegateFactory(evaluator);
		}
		return new FactoryDelegateBuilder(evaluator);
	}
}
