/*
 * Implements IOrderedQueryable<T> as a thin holder of a provider and an expression. The
 * one-argument constructor starts a query whose expression is a constant of the query itself. The
 * two-argument one wraps a tree that LINQ operators have built. Enumeration hands the stored
 * expression to the provider's Execute, and ToString hands it to GetQueryText, so no work is done
 * until one of these is called.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace Sollavo.Core.Query
{
    /// <summary>
    /// A query over a QueryProvider. A new query is a constant of itself; the provider's
    /// ExpressionTreeModifier swaps that constant for the items it queries.
    /// </summary>
    public class Query<T> : IOrderedQueryable<T>
    {
        private readonly QueryProvider _provider;
        private readonly Expression _expression;

        public Query(QueryProvider provider)
        {
            if (provider == null)
                throw new ArgumentNullException(nameof(provider));
            _provider = provider;
            // Captures this instance, so the constant's Type is Query<T>, which would pass the
            // IQueryable<T> check that the other constructor applies.
            _expression = Expression.Constant(this);
        }

        public Query(QueryProvider provider, Expression expression)
        {
            if (provider == null)
                throw new ArgumentNullException(nameof(provider));
            if (expression == null)
                throw new ArgumentNullException(nameof(expression));
            // Rejects a tree whose result is not a sequence of T: for Query<string>, an expression
            // of type IQueryable<object> throws, while IOrderedQueryable<string> passes.
            if (!typeof(IQueryable<T>).IsAssignableFrom(expression.Type))
                throw new ArgumentOutOfRangeException(nameof(expression));
            _provider = provider;
            _expression = expression;
        }

        public Expression Expression
        {
            get { return _expression; }
        }

        public Type ElementType
        {
            get { return typeof(T); }
        }

        public IQueryProvider Provider
        {
            get { return _provider; }
        }

        public IEnumerator<T> GetEnumerator()
        {
            // Runs the whole tree again on each enumeration; the cast expects Execute to return an
            // IEnumerable<T>.
            return ((IEnumerable<T>)_provider.Execute(_expression)).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return ((IEnumerable)_provider.Execute(_expression)).GetEnumerator();
        }

        public override string ToString()
        {
            // Text comes from the provider, not from enumeration, so it is built without running
            // the query.
            return _provider.GetQueryText(_expression);
        }
    }
}
