using System.Collections;

/// <summary>
/// A generic dictionary seen through the non-generic IDictionary, so it can be filled without
/// knowing its key and value types.
/// </summary>
internal interface IWrappedDictionary : IDictionary
{
    object GetUnderlyingDictionary();
}
