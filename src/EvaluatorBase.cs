/// <summary>
/// Base of the CSV reader, BindingEvaluator.
/// </summary>
internal abstract class EvaluatorBase
{
}
