using System;

/// <summary>
/// Creates the CSV copy's converters, class maps and helpers from a type and constructor arguments.
/// </summary>
internal sealed class ServiceLocator
{
    private static readonly ServiceLocator current = new ServiceLocator();

    public static ServiceLocator GetCurrent()
    {
        return current;
    }

    public object CreateInstance(Type type, params object[] args)
    {
        return Activator.CreateInstance(type, args);
    }

    public T CreateInstance<T>(params object[] args)
    {
        return (T)CreateInstance(typeof(T), args);
    }
}
