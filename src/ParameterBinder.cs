/// <summary>
/// Binds a value to a parameter of a member the CSV copy maps; ParameterBinding holds one.
/// </summary>
internal class ParameterBinder
{
}
