using System;
using System.Collections.Generic;
using System.Reflection;

/// <summary>
/// Creates a record of some type from the reader's current record, through a delegate built once
/// per type and kept in the reading state (SerializerFactory picks the builder for a type).
/// </summary>
internal abstract class ExpressionBuilderBase
{
    private readonly BindingEvaluator reader;

    protected ExpressionBuilderBase(BindingEvaluator reader)
    {
        this.reader = reader;
    }

    protected BindingEvaluator GetReader()
    {
        return reader;
    }

    public object Create(Type type)
    {
        Dictionary<Type, Delegate> cache = reader.GetContext().readerCache;
        Delegate create;
        if (!cache.TryGetValue(type, out create))
        {
            create = CreateDelegate(type);
            cache[type] = create;
        }
        try
        {
            return create.DynamicInvoke();
        }
        catch (TargetInvocationException ex)
        {
            // Callers see the error the delegate raised, not the invocation wrapper.
            throw ex.InnerException;
        }
    }

    protected abstract Delegate CreateDelegate(Type type);
}
