/// <summary>
/// Creates an object from the arguments given.
/// </summary>
internal delegate object ValueAccessor<T>(params object[] args);
