using System.Dynamic;

/// <summary>
/// Builds the binder's own result for an operation, given the result to use on failure (or null).
/// </summary>
internal delegate DynamicMetaObject Fallback(DynamicMetaObject errorSuggestion);
