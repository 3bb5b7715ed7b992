/*
 * Holds one boxed value type, or null, for a wrapper of kind 26, and rejects reference-type
 * objects on construction and on every set. Merge adopts the other wrapper's target type and then
 * its value. A kind-2 node supplies it through its Value method. For another ValueBox holding the
 * same eligible struct type, the instance fields are copied into the current box, and otherwise a
 * box copy is stored. Clone builds a separate box with the same target type.
 */
using System;

sealed class ValueBox : ObjectWrapper {
    private const int           NodeKind = 2;
    private const int           ValueBoxKind = 26;

    private object              stored;

    public ValueBox( object value ) : base( ValueBoxKind ) {
        // Null is allowed, and any object that is not a value type throws ArgumentException.
        if ( value != null && !( value is ValueType ) )
            throw new ArgumentException( );
        stored                      = value;
    }
    public object GetStored( ) {
        object                  result = stored;
        return result;
    }
    public void SetStored( object value ) {
        if ( value != null && !( value is ValueType ) )
            throw new ArgumentException( );
        stored                      = value;
    }
    public override object GetValue( ) {
        object                  result = GetStored( );
        return result;
    }
    public override void SetValue( object value ) {
        SetStored               ( value );
    }
    
    /// <summary>
    /// Returns false only for generic types whose namespace and name match the looked-up strings,
    /// so every other type allows field copying.
    /// </summary>
    private static bool CanCopyFields( Type type ) {
        if ( type.IsGenericType && type.Namespace == StringTable.Lookup( 1354047362 ) ) {
            string                  name = type.Name;
            if ( name == StringTable.Lookup( 1354047351 ) || name == StringTable.Lookup( 1354047332 ) )
                return false;
        }
        return true;
    }

    public override ObjectWrapper Merge( ObjectWrapper other ) {
        SetTargetType           ( other.GetTargetType( ) );
        switch ( other.GetKind( ) ) {
            case NodeKind:
                // Kind 2 is cast to CktNode, so any wrapper reporting that kind must be one.
                SetStored       ( System.Runtime.CompilerServices.RuntimeHelpers.GetObjectValue( ( (CktNode)other ).Value( ) ) );
                break;
            case ValueBoxKind:
                ValueBox        source = (ValueBox)other;
                object          sourceValue = source.GetStored( );
                object          targetValue = GetStored( );
                if ( targetValue != null && sourceValue != null ) {
                    Type        type = targetValue.GetType( );
                    if ( !type.IsPrimitive
                            && !type.IsEnum
                            && type == sourceValue.GetType( )
                            && CanCopyFields( type ) ) {
                        // Writes every public and non-public instance field into the existing box,
                        // so anyone else holding that same box sees the merged values. The
                        // equal-type check ensures each field exists on both objects.
                        foreach ( System.Reflection.FieldInfo field in type.GetFields( System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance ) )
                            field.SetValue( targetValue, field.GetValue( sourceValue ) );
                        // Skips the fallback store below, so the updated box itself is kept.
                        break;
                    }
                }
                // Reached on null, primitive, enum, type mismatch, or types excluded by
                // CanCopyFields; a copy of the source box is then stored.
                SetStored       ( System.Runtime.CompilerServices.RuntimeHelpers.GetObjectValue( sourceValue ) );
                break;
            default:
                SetStored       ( other.GetValue( ) );
                break;
        }
        return this;
    }
    public override ObjectWrapper Clone( ) {
        // Passes a copy of the stored box to the copy.
        ValueBox                copy = new ValueBox( System.Runtime.CompilerServices.RuntimeHelpers.GetObjectValue( stored ) );
        copy.SetTargetType      ( GetTargetType( ) );
        return copy;
    }
}
