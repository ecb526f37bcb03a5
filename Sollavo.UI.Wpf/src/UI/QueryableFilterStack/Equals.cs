/*
 * Concrete comparison rules. Each one only fixes the operator that BinaryRule.Filter applies
 * between Value and the filtered expression, or each element of a collection through Any.
 */
using System.Linq.Expressions;

namespace Sollavo.UI.Wpf.UI.QueryableFilterStack
{
    public class Equals : BinaryRule
    {
        public override ExpressionType ExpressionType { get { return ExpressionType.Equal; } }
    }

    /// <summary>
    /// On a collection this matches when some element differs from Value, not when no element
    /// equals it.
    /// </summary>
    public class DoesNotEqual : BinaryRule
    {
        public override ExpressionType ExpressionType { get { return ExpressionType.NotEqual; } }
    }

    public class LessThanOrEqual : BinaryRule
    {
        public override ExpressionType ExpressionType { get { return ExpressionType.LessThanOrEqual; } }
    }

    public class LessThan : BinaryRule
    {
        public override ExpressionType ExpressionType { get { return ExpressionType.LessThan; } }
    }

    public class GreaterThanOrEqual : BinaryRule
    {
        public override ExpressionType ExpressionType { get { return ExpressionType.GreaterThanOrEqual; } }
    }

    public class GreaterThan : BinaryRule
    {
        public override ExpressionType ExpressionType { get { return ExpressionType.GreaterThan; } }
    }
}
