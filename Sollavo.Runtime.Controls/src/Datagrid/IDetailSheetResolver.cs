/*
 * Given a sheet view model, reports whether its full detail can be replaced, lists its detail
 * tables, builds paginators for a page size, and gives a page category.
 */
using System.Collections.Generic;
using System.Windows;
using Sollavo.Runtime.Presentation;
using Sollavo.Runtime.UI.ViewModel;

namespace Sollavo.Runtime.Controls.Datagrid
{
	public interface IDetailSheetResolver
	{
		bool                               CanReplaceFullDetail(ISheetViewModel viewModel);
		IEnumerable<IDetailTable>          GetDetails(ISheetViewModel viewModel);
		IEnumerable<IDetailDocumentPaginatorSource> GetPaginators(ISheetViewModel viewModel, Size pageSize);
		PageCategory                       GetPageCategory();
	}
}
