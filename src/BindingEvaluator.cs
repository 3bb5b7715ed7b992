using System;
using System.Collections.Generic;

internal sealed partial class BindingEvaluator : EvaluatorBase, Context, IDisposable
{
    private IEnumerable<object> EvaluateAll(object input)
    {
        // A lazy expression with no target consumes one step here, then restarts and binds to the
        // input before the main loop.
        if (expression.GetSettings().IsLazy() && expression.Target == null)
        {
            if (!Advance())
            {
                yield break;
            }
            Restart();
            Bind(input);
        }

        while (Advance())
        {
            object value;
            try
            {
                value = evaluator.Value.Evaluate(input);
            }
            catch (Exception ex)
            {
                // Lookup errors pass through unchanged; any other exception is wrapped with the
                // expression attached.
                LookupException error = ex as LookupException ?? new ExpressionException(expression, StringTable.Lookup(1354040155), ex);
                // With no handler the error is thrown; a handler returning false skips this value
                // and evaluation continues.
                if (expression.GetSettings().GetErrorHandler()?.Invoke(error) ?? true)
                {
                    if (ex is LookupException)
                    {
                        // A bare throw keeps the original stack trace of the lookup error.
                        throw;
                    }
                    throw error;
                }
                continue;
            }
            yield return value;
        }
    }
}
