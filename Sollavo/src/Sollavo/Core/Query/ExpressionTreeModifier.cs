/*
 * Expression visitor that replaces each constant whose type is exactly Query<TQueryItem> with a
 * constant holding the given IQueryable. Other constants are returned unchanged.
 */
namespace Sollavo.Core.Query
{
	using System.Linq;
	using System.Linq.Expressions;

	internal class ExpressionTreeModifier<TQueryItem> : ExpressionVisitor
	{
		private IQueryable<TQueryItem> _queryableItems;

		internal ExpressionTreeModifier(IQueryable<TQueryItem> queryableItems)
		{
			_queryableItems = queryableItems;
		}

		protected override Expression VisitConstant(ConstantExpression c)
		{
			if (c.Type == typeof(Query<TQueryItem>))
				return Expression.Constant(_queryableItems);
			else
				return c;
		}
	}
}
