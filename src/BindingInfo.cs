/// <summary>
/// Stores a value read under a name the type has no member for.
/// </summary>
internal delegate void BindingInfo(object target, string key, object value);
