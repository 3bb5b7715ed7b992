using System;
using System.Collections.Generic;

/// <summary>
/// Type codes of the value wrappers: ObjectWrapper.CreateFor picks its wrapper by GetKind's code for a
/// type after StripByRef has stripped a by-ref.
/// </summary>
internal static class ValueKindTable
{
    /// <summary>
    /// The type of the plain object slot: a value of another type in that slot records its own type.
    /// </summary>
    public static readonly Type ObjectType = typeof(object);

    private static readonly Dictionary<Type, int> Codes = new Dictionary<Type, int>
    {
        { typeof(double), ValueKind.Double },
        { typeof(int), ValueKind.Int32 },
        { typeof(object), ValueKind.Object },
        { typeof(long), ValueKind.Int64 },
        { typeof(IntPtr), ValueKind.IntPtr },
        { typeof(sbyte), ValueKind.SByte },
        { typeof(short), ValueKind.Int16 },
        { typeof(ushort), ValueKind.Int16 },
        { typeof(string), 7 },
        { typeof(uint), ValueKind.UInt32 },
        { typeof(bool), ValueKind.Boolean },
        { typeof(byte), ValueKind.Byte },
        { typeof(UIntPtr), ValueKind.UIntPtr },
        { typeof(ulong), ValueKind.UInt64 },
        { typeof(char), ValueKind.Char },
        { typeof(decimal), 22 },
        { typeof(float), ValueKind.Single },
    };

    public static Type StripByRef(Type type)
    {
        return type.IsByRef ? type.GetElementType() : type;
    }

    /// <summary>
    /// Primitives, string, decimal and object by the table; then enums 25, arrays 11, other value
    /// types 26 (boxed as they are), other classes and interfaces 18 (an object slot typed by the
    /// declared type); pointers get no code of their own.
    /// </summary>
    public static int GetKind(Type type)
    {
        if (Codes.TryGetValue(type, out int code))
        {
            return code;
        }
        if (type.IsEnum)
        {
            return ValueKind.Enum;
        }
        if (type.IsArray)
        {
            return 11;
        }
        if (type.IsValueType)
        {
            return 26;
        }
        if (type.IsPointer)
        {
            return -1;
        }
        return 18;
    }
}
