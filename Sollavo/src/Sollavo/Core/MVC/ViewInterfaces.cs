/*
 * View contracts for the MVC layer: a detail view holding one item and its key, and a list view
 * with items, total count, page size, extern data and a filter expression.
 */
using SOLLAVO.Core.Linq;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace SOLLAVO.Core.MVC
{
	public interface IViewDetails<TEntity, TKey>
	{
		TEntity Item { get; set; }
        TKey ItemKey { get; set; }        
	}
	public interface IViewList<T> 
	{
		List<T> Items { get; set; }
		int TotalResults { get; set; }
		string DefaultProperty { get; }
		bool ExistExternData { get; }
		List<T> ExternData { get; set;}
		int PageSize { get; }

		Expression<Func<T, bool>> FilterExpression { get; }
	 }
}
