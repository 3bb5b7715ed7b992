/*
 * Maps types to TypeHandler instances so callers can set, remove and look them up; the generic
 * overloads forward to the Type versions.
 */
using System;
using System.Collections.Generic;

internal sealed class TypeRegistry
{
    private Dictionary<Type, TypeHandler> handlers = new Dictionary<Type, TypeHandler>();

    public void Register(Type type, TypeHandler handler)
    {
        if (type == null)
        {
            throw new ArgumentNullException("type");
        }
        // An existing entry for the type is replaced, and a null handler throws before anything is
        // stored.
        handlers[type] = handler ?? throw new ArgumentNullException("cachePolicy");
    }

    public void Register<T>(TypeHandler handler)
    {
        Register(typeof(T), handler);
    }

    public void Unregister(Type type)
    {
        if (type == null)
        {
            throw new ArgumentNullException("type");
        }
        handlers.Remove(type);
    }

    public void Unregister<T>()
    {
        Unregister(typeof(T));
    }

    public TypeHandler Resolve(Type type)
    {
        if (type == null)
        {
            throw new ArgumentNullException();
        }
        // A miss creates and stores a default handler, so Resolve never returns null and later
        // calls get that same instance.
        if (!handlers.TryGetValue(type, out var value))
        {
            value = new TypeHandler();
            handlers.Add(type, value);
        }
        return value;
    }

    public TypeHandler Resolve<T>()
    {
        return Resolve(typeof(T));
    }
}
