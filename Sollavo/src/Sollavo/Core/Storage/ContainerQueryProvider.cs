using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Sollavo.Core.Values;
using Sollavo.Core.Metadata;
using Sollavo.Core.Query;


namespace Sollavo.Core.Storage
{
    /// <summary>
    /// An implementation of the QueryProvider class for the ContainerQueryProvider type.
    /// </summary>
    /// <typeparam name="TQueryItem">The query item type.</typeparam>
    public class ContainerQueryProvider<TQueryItem> : QueryProvider
    {
        private readonly Func<Expression, IQueryable<TQueryItem>> _getQueryableItemsFunc;

        /// <summary>
        /// Constructs a new ContainerQueryProvider instance.
        /// </summary>
        /// <param name="getQueryableItemsFunc">The function object that returns a collection of items using a given query expression.</param>
        public ContainerQueryProvider(Func<Expression, IQueryable<TQueryItem>> getQueryableItemsFunc)
        {
            if (getQueryableItemsFunc == null)
            {
                // The message text is passed where ArgumentNullException expects a parameter name.
                throw new ArgumentNullException("A function to resolve items from the expression must be supplied.");
            }
            _getQueryableItemsFunc = getQueryableItemsFunc;
        }

        /// <summary>
        /// Retrieves the string representation of the given expression, which is the Linq expression tree's derived ToString() value.
        /// </summary>
        /// <param name="expression">The expression tree to convert to string.</param>
        /// <returns>A string representation of the expression tree.</returns>
        public override string GetQueryText(Expression expression)
        {
            return expression.ToString();
        }

        /// <summary>
        /// Executes the given expression.
        /// </summary>
        /// <param name="expression">The expression to execute.</param>
        /// <returns>The results of the method or a new query.</returns>
        public override object Execute(Expression expression)
        {
            // The items are resolved on every Execute call.
            IQueryable<TQueryItem> items = _getQueryableItemsFunc.Invoke(expression);
            // The tree is rewritten so that it points at the resolved items' queryable instead of
            // this provider.
            ExpressionTreeModifier<TQueryItem> treeCopier = new ExpressionTreeModifier<TQueryItem>(items);
            Expression newExpressionTree = treeCopier.Visit(expression);

            // The check is by generic type name: sequence-shaped results are returned as new
            // queries, and anything else, such as Count or First, is executed right away. Other
            // sequence types fall into the execute branch.
            return newExpressionTree.Type.Name == "IEnumerable`1" ||
                   newExpressionTree.Type.Name == "IQueryable`1" ||
                   newExpressionTree.Type.Name == "EnumerableQuery`1" ||
                   newExpressionTree.Type.Name == "IOrderedQueryable`1"
                       ? items.Provider.CreateQuery(newExpressionTree)
                       : 
                       items.Provider.Execute(newExpressionTree);
        }
    }
}
