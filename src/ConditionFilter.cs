/*
 * Evaluates an existence test or a binary comparison against nodes during query evaluation. Each
 * operand resolves to a sequence of nodes: either a literal node, or the result of running a
 * filter list through QueryEvaluator against the root and current node. Matches pairs every left
 * result with every right result and succeeds at the first pair that satisfies the operator held
 * in owner. Primitive pairs are compared by that operator, while a pair where either side is not a
 * primitive satisfies only NotEqual and Exists. IsEqual gives loose equality and IsNumericEqual
 * strict equality; both are internal static and can be called without an instance.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

internal sealed class ConditionFilter : NodeProvider
{
    /// <summary>
    /// Left-hand operand: a Node2, a List&lt;ChartComponent&gt; of filters, or any other object,
    /// which resolves to no nodes.
    /// </summary>
    public readonly object Operand;
    /// <summary>
    /// Right-hand operand, resolved the same way; it is never consulted for Exists.
    /// </summary>
    public readonly object SecondOperand;

    public ConditionFilter(ContextHandle @operator, object operand, object secondOperand)
        : base(@operator)
    {
        Operand = operand;
        SecondOperand = secondOperand;
    }

    /// <summary>
    /// A node yields only itself, and a filter list is evaluated relative to root and current.
    /// Anything else, including null, gives an empty sequence, so that operand can never produce a
    /// match.
    /// </summary>
    private IEnumerable<Node2> GetResult(Node2 root, Node2 current, object operand)
    {
        if (operand is Node2 node)
        {
            return new[] { node };
        }

        if (operand is List<ChartComponent> filters)
        {
            return QueryEvaluator.Evaluate(filters, root, current, false);
        }

        return CollectionHelper.EmptyArray<Node2>();
    }

    public override bool Matches(Node2 root, Node2 current)
    {
        // Exists succeeds as soon as the left operand yields at least one node.
        if (owner == ContextHandle.Exists)
        {
            return GetResult(root, current, Operand).Any();
        }

        // The left sequence is stepped by hand so the right operand is resolved only when the left
        // side has at least one node.
        using (IEnumerator<Node2> leftResults = GetResult(root, current, Operand).GetEnumerator())
        {
            if (leftResults.MoveNext())
            {
                IEnumerable<Node2> rightResultsEnumerable = GetResult(root, current, SecondOperand);
                // The right results are iterated again for every left node, so they are
                // materialised once unless they are already a collection; 3 left and 2 right nodes
                // give up to 6 tested pairs.
                ICollection<Node2> rightResults = rightResultsEnumerable as ICollection<Node2> ?? rightResultsEnumerable.ToList();

                do
                {
                    Node2 leftResult = leftResults.Current;
                    foreach (Node2 rightResult in rightResults)
                    {
                        if (MatchNodes(leftResult, rightResult))
                        {
                            return true;
                        }
                    }
                }
                while (leftResults.MoveNext());
            }
        }

        // Reached when no pair matched or the left side was empty; an empty left side fails every
        // operator, NotEqual included.
        return false;
    }

    private bool MatchNodes(Node2 left, Node2 right)
    {
        // Operator comparisons apply only when both sides are primitive values.
        if (left is PrimitiveValue leftValue && right is PrimitiveValue rightValue)
        {
            switch (owner)
            {
                case ContextHandle.RegexMatch:
                    // The right value carries the regex in delimited form; see RegexMatches.
                    if (RegexMatches(leftValue, rightValue))
                    {
                        return true;
                    }

                    break;
                case ContextHandle.Equal:
                    if (IsEqual(leftValue, rightValue))
                    {
                        return true;
                    }

                    break;
                case ContextHandle.StrictEqual:
                    // Strict equality, unlike Equal, never treats a value as equal to its string
                    // text.
                    if (IsNumericEqual(leftValue, rightValue))
                    {
                        return true;
                    }

                    break;
                case ContextHandle.NotEqual:
                    if (!IsEqual(leftValue, rightValue))
                    {
                        return true;
                    }

                    break;
                case ContextHandle.StrictNotEqual:
                    if (!IsNumericEqual(leftValue, rightValue))
                    {
                        return true;
                    }

                    break;
                case ContextHandle.GreaterThan:
                    // Ordering relies on PrimitiveValue.CompareTo; how it ranks values of
                    // different types is decided there.
                    if (leftValue.CompareTo(rightValue) > 0)
                    {
                        return true;
                    }

                    break;
                case ContextHandle.GreaterThanOrEqual:
                    if (leftValue.CompareTo(rightValue) >= 0)
                    {
                        return true;
                    }

                    break;
                case ContextHandle.LessThan:
                    if (leftValue.CompareTo(rightValue) < 0)
                    {
                        return true;
                    }

                    break;
                case ContextHandle.LessThanOrEqual:
                    if (leftValue.CompareTo(rightValue) <= 0)
                    {
                        return true;
                    }

                    break;
                case ContextHandle.Exists:
                    return true;
            }
        }
        else
        {
            // Either side is not primitive (for example an object or array node), so every
            // equality and ordering test fails and only inequality and existence hold.
            switch (owner)
            {
                case ContextHandle.NotEqual:
                case ContextHandle.Exists:
                    return true;
            }
        }

        return false;
    }

    private static bool RegexMatches(PrimitiveValue input, PrimitiveValue pattern)
    {
        // Both values must be strings; a non-string on either side counts as no match rather than
        // an error.
        if (input.Type != JTokenType.String || pattern.Type != JTokenType.String)
        {
            return false;
        }

        string regexText = (string)pattern.GetValue();
        // The first character is dropped and the text is split at the last slash. For example,
        // "/ab+c/i" gives pattern "ab+c" and options "i", which NameHelper.ParseRegexOptions turns
        // into RegexOptions.
        int optionsIndex = regexText.LastIndexOf('/');
        string patternText = regexText.Substring(1, optionsIndex - 1);
        string optionsText = regexText.Substring(optionsIndex + 1);

        return Regex.IsMatch((string)input.GetValue(), patternText, NameHelper.ParseRegexOptions(optionsText));
    }

    /// <summary>
    /// Loose equality, tried in order: exact Equals, then a numeric comparison between Integer and
    /// Float, then, if the query is a string, the value rendered as text and compared ordinally.
    /// </summary>
    internal static bool IsEqual(PrimitiveValue value, PrimitiveValue queryValue)
    {
        if (value.Equals(queryValue))
        {
            return true;
        }

        if ((value.Type == JTokenType.Integer && queryValue.Type == JTokenType.Float)
            || (value.Type == JTokenType.Float && queryValue.Type == JTokenType.Integer))
        {
            // Integer 2 and float 2.0 compare as 0 here and are equal, using the left value's type
            // for the comparison.
            return PrimitiveValue.Compare(value.Type, value.GetValue(), queryValue.GetValue()) == 0;
        }

        // Apart from the numeric case, a value of another type can match only a string query.
        if (queryValue.Type != JTokenType.String)
        {
            return false;
        }

        string queryText = (string)queryValue.GetValue();
        string currentText;

        switch (value.Type)
        {
            case JTokenType.Date:
                // Dates are written in ISO form with the invariant culture, so the text does not
                // vary with the current culture.
                using (StringWriter writer = MessageFormatter.CreateStringWriter(64))
                {
                    if (value.GetValue() is DateTimeOffset offset)
                    {
                        DateTimeConverter.WriteDateTimeString(writer, offset, DateFormatStyle.IsoDate, null, CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        DateTimeConverter.WriteDateTimeString(writer, (DateTime)value.GetValue(), DateFormatStyle.IsoDate, null, CultureInfo.InvariantCulture);
                    }

                    currentText = writer.ToString();
                }

                break;
            case JTokenType.Bytes:
                // Byte arrays are compared against their Base64 text.
                currentText = Convert.ToBase64String((byte[])value.GetValue());
                break;
            case JTokenType.Guid:
            case JTokenType.TimeSpan:
                currentText = value.GetValue().ToString();
                break;
            case JTokenType.Uri:
                currentText = ((Uri)value.GetValue()).OriginalString;
                break;
            // Any other value type is not equal to a string query.
            default:
                return false;
        }

        // Ordinal comparison is case-sensitive and culture-independent.
        return string.Equals(currentText, queryText, StringComparison.Ordinal);
    }

    /// <summary>
    /// Strict equality: values of different types never match, except the Integer/Float pair, which
    /// is compared numerically. Unlike IsEqual, a Guid is therefore not equal to its string form.
    /// </summary>
    internal static bool IsNumericEqual(PrimitiveValue value, PrimitiveValue queryValue)
    {
        if ((value.Type == JTokenType.Integer && queryValue.Type == JTokenType.Float)
            || (value.Type == JTokenType.Float && queryValue.Type == JTokenType.Integer))
        {
            return PrimitiveValue.Compare(value.Type, value.GetValue(), queryValue.GetValue()) == 0;
        }

        if (value.Type != queryValue.Type)
        {
            return false;
        }

        return value.Equals(queryValue);
    }
}
