using System;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

namespace Sollavo.Core.Query
{
    /// <summary>
    /// Base of the LINQ providers: CreateQuery wraps an expression in a Query&lt;T&gt; bound to
    /// this provider, and Execute, left to the subclass, runs it.
    /// </summary>
    public abstract class QueryProvider : IQueryProvider
    {
        IQueryable<TElement> IQueryProvider.CreateQuery<TElement>(Expression expression)
        {
            return new Query<TElement>(this, expression);
        }

        IQueryable IQueryProvider.CreateQuery(Expression expression)
        {
            var elementType = TypeSystem.GetElementType(expression.Type);
            try
            {
                return (IQueryable)Activator.CreateInstance(typeof(Query<>).MakeGenericType(elementType), this, expression);
            }
            catch (TargetInvocationException e)
            {
                throw e.InnerException ?? e;
            }
        }

        TResult IQueryProvider.Execute<TResult>(Expression expression)
        {
            return (TResult)Execute(expression);
        }

        object IQueryProvider.Execute(Expression expression)
        {
            return Execute(expression);
        }

        public abstract string GetQueryText(Expression expression);

        public abstract object Execute(Expression expression);
    }
}
