using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The base of the CSV copy's record writers: each makes the handler that writes one record of
/// its kind through the writer it serializes to. A handler is made once per record type and kept
/// in the writing state.
/// </summary>
internal abstract class ObjectWriter
{
    private readonly TableTextWriter serializer;

    // Builds the expressions that read a record's members; it needs no reader for that.
    private readonly ExpressionBuilder expressions = new ExpressionBuilder(null);

    protected ObjectWriter(TableTextWriter serializer)
    {
        this.serializer = serializer;
    }

    protected TableTextWriter Serializer()
    {
        return serializer;
    }

    protected ExpressionBuilder Expressions()
    {
        return expressions;
    }

    /// <summary>
    /// Adds the fields of value through the handler of its type, made on first use.
    /// </summary>
    public void Write<T>(T value)
    {
        int key = (typeof(T).AssemblyQualifiedName + "|" + serializer.GetValueType(value).AssemblyQualifiedName).GetHashCode();
        Dictionary<int, Delegate> handlers = serializer.GetContext().Handlers();
        Delegate handler;
        if (!handlers.TryGetValue(key, out handler))
        {
            handler = CreateHandler(value);
            handlers[key] = handler;
        }
        ((Action<T>)handler)(value);
    }

    protected abstract Action<T> CreateHandler<T>(T value);

    /// <summary>
    /// One handler that runs actions in order; null when there are none.
    /// </summary>
    protected Action<T> CombineDelegates<T>(IEnumerable<Action<T>> actions)
    {
        return (Action<T>)Delegate.Combine(actions.Cast<Delegate>().ToArray());
    }
}
