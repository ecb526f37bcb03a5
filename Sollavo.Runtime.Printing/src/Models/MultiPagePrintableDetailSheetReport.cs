/*
 * Turns one detail table into a multi-page printable report. The base class handles pagination,
 * and this type only builds the paginator for it. Each paginator wraps the table in a new data
 * grid view model that is bound to the given sheet view model and titled with the table's title.
 */
using Sollavo.Runtime.Controls.Datagrid;
using Sollavo.Runtime.UI.ViewModel.Sheet;

namespace Sollavo.Runtime.Printing.Models
{
    /// <summary>
    /// Used to create a detail-type printable item to be added to printing functionality
    /// </summary>
    public class MultiPagePrintableDetailSheetReport : MultiPagePrintableDetailReport
    {
        private readonly IDetailTable _dataSource;
        private readonly SheetViewModel _sheetViewModel;

        public MultiPagePrintableDetailSheetReport(IDetailTable dt, SheetViewModel sheetViewModel)
        {
            // The table title becomes the report name, and the base class appends the zero-based
            // page number to it for each page item.
            this.Name = dt.Title;
            this.Nickname = string.Empty;
            _dataSource = dt;
            _sheetViewModel = sheetViewModel;
        }

        protected override IDetailDocumentPaginatorSource CreateDetailPaginator() {
            var dataGrid = new DetailDataGridViewModel(_dataSource){ SheetViewModel = this._sheetViewModel };
            return new Sollavo.Runtime.Controls.Datagrid.Printing.DataGridReportPaginator(new[] { dataGrid }, true) { Title = _dataSource.Title };
        }
    }    
}
