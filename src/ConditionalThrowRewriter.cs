using System.Linq.Expressions;

/// <summary>
/// Rewrites conditional expressions whose false branch throws, so that the
/// false branch becomes a constant marker value instead.
/// </summary>
internal sealed class ConditionalThrowRewriter : ExpressionVisitor
{
    /// <summary>
    /// A plain object, so only this instance can match it by reference.
    /// </summary>
    internal static readonly object ThrowMarker = new object();

    /// <summary>
    /// Visits a conditional expression and replaces a throwing false branch with <see cref="ThrowMarker"/>.
    /// </summary>
    /// <param name="conditional"> Expression type of conditional node </param>
    protected override Expression VisitConditional(ConditionalExpression conditional)
    {
        // Only a throwing false branch is replaced; any other conditional is visited normally.
        if (conditional.IfFalse.NodeType == ExpressionType.Throw)
        {
            var test = conditional.Test;
            // Expression.Condition needs both branches to share a type, so IfTrue must be typed as
            // object.
            return Expression.Condition(test, conditional.IfTrue, Expression.Constant(ThrowMarker));
        }
        return base.VisitConditional(conditional);
    }

}
