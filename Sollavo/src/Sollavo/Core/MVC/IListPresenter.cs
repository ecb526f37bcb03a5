/*
 * Presenter contract for list views, covering view lifecycle callbacks, refreshes with paging and
 * optional sorting, deletion by a list of keys, and loading externally supplied items. Both type
 * parameters must be reference types.
 */
using SOLLAVO.Core.Data;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace SOLLAVO.Core.MVC
{
	public interface IListPresenter<TEntity,TKey> 
		where TEntity:class
		where TKey:class
	{
		void OnViewDeleting(List<TKey> idKeys);

		void OnViewCustomRefreshed(int pageSize, int page, string orderBy, SortDirection sortDirection);

		void OnViewCustomRefreshed(int pageSize, int page);

		void OnViewInitialized();

		void OnViewLoaded();
				
		void SetExternData(List<TEntity> items);
		
		void TotalRefresh();
			
    }
}
