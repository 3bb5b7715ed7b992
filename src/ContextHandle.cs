/// <summary>
/// The comparison a filter condition applies to its two operands.
/// </summary>
internal enum ContextHandle
{
    Equal,
    NotEqual,
    Exists,
    LessThan,
    LessThanOrEqual,
    GreaterThan,
    GreaterThanOrEqual,
    RegexMatch,
    StrictEqual,
    StrictNotEqual
}
