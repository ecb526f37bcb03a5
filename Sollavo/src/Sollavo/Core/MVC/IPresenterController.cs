/*
 * Data-access contract for a presenter: insert, save, delete by key, fetch all or by key, and
 * GetBy overloads that query by example entity, LINQ expression or string predicate, optionally
 * paged, sorted or scoped by a ContextRequest.
 */
using SOLLAVO.Core.Data;
using SOLLAVO.Core.My;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace SOLLAVO.Core.MVC
{
	/// <summary>
	/// TEntity must be a reference type, but TKey is unconstrained, unlike in IListPresenter, which
	/// requires a class key.
	/// </summary>
	public interface IPresenterController<TEntity, TKey> where TEntity:class
	{
 
		void DeleteBy(TKey idKey);

		List<TEntity> GetAll();

		TEntity GetByKey(TKey compositeKey);

		List<TEntity> GetBy(TEntity example, int pageSize, int page, string orderBy, SortDirection sortDirection);

		List<TEntity> GetBy(TEntity example);

		List<TEntity> GetBy(TEntity example, int pageSize, int page);

		/// <summary>
		/// The two GetCount overloads match the expression and string predicate forms of GetBy.
		/// </summary>
		int GetCount(System.Linq.Expressions.Expression<Func<TEntity, bool>> predicate);
		
		TEntity Insert(TEntity item);
    	
		TEntity Save(TEntity item);

        List<TEntity> GetBy(System.Linq.Expressions.Expression<Func<TEntity, bool>> predicate);
		
		List<TEntity> GetBy(Expression<Func<TEntity, bool>> predicate, int pageSize, int page);

		List<TEntity> GetBy(System.Linq.Expressions.Expression<Func<TEntity, bool>> predicate, ContextRequest contextRequest);

		List<TEntity> GetBy(string predicate);
          
		List<TEntity> GetBy(string predicate, int pageSize, int page);

		List<TEntity> GetBy(string predicate, ContextRequest contextRequest);

		int GetCount(string predicate);
    }
}
