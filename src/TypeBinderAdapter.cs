/*
 * Adapts a SerializationBinder to the ISerializationBinder interface by forwarding both calls
 * unchanged to the wrapped Binder field.
 */
using System;
using System.Runtime.Serialization;

[Scope(1)]
[Payload(0)]
internal sealed class TypeBinderAdapter : ISerializationBinder
{
    public readonly SerializationBinder Binder;

    public TypeBinderAdapter(SerializationBinder serializationBinder)
    {
        this.Binder = serializationBinder;
    }

    /// <summary>
    /// Returns whatever the wrapped binder resolves; a null Binder makes this call throw
    /// NullReferenceException.
    /// </summary>
    public Type BindToType([Payload(2)] string typeName, string assemblyName)
    {
        SerializationBinder obj = this.Binder;
        string text = typeName;
        string assemblyName2 = assemblyName;
        return obj.BindToType(text, assemblyName2);
    }

    [Scope(2)]
    public void BindToName([Payload(1)] Type serializedType, out string assemblyName, out string typeName)
    {
        SerializationBinder obj = this.Binder;
        Type serializedType2 = serializedType;
        obj.BindToName(serializedType2, out assemblyName, out typeName);
    }
}
