/// <summary>
/// Calls a method on target with the arguments given and returns its result (null for void).
/// </summary>
internal delegate TResult InvokerDelegate<T, TResult>(T target, params object[] args);
