/*
 * Tests whether a flag is set: it casts the value to int, ANDs it with Value converted to int, and
 * checks that the result is greater than zero.
 */
using System.Linq.Expressions;

namespace Sollavo.UI.Wpf.UI.QueryableFilterStack
{
    public class ContainsFlag : BinaryRule
    {
        public override ExpressionType ExpressionType { get { return ExpressionType.And; } }

        public override Expression Filter(Expression expression)
        {
            var convertedExpression = Expression.Convert(expression, typeof(int));
            return Expression.MakeBinary(ExpressionType.GreaterThan, base.Filter(convertedExpression), Expression.Constant(0));
        }
    }
}
