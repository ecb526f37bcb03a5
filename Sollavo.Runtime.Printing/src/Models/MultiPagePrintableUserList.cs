/*
 * Prints a user list as a paginated data grid report. It supplies the two overrides of the detail
 * report base: one builds a paginator from the DataTable, the custom columns and the totalable
 * resolver, and the other wraps each DocumentPage in a PrintableUserList. That list carries this
 * item's print settings and the user's id and name.
 */
using Sollavo.Runtime.Controls.Datagrid;
using Sollavo.Runtime.Controls.Datagrid.Printing;
using Sollavo.Runtime.Controls.Datagrid.UserLists;
using System.Collections.Generic;
using System.Data;
using System.Windows.Documents;

namespace Sollavo.Runtime.Printing.Models
{
    /// <summary>
    /// All list data comes from the constructor arguments. Print settings such as PageCategory,
    /// watermarks and BookmarkData are read from the base members when each page item is created.
    /// </summary>
    public class MultiPagePrintableUserList : MultiPagePrintableDetailReport
    {
        readonly DataTable _sourceData;
        readonly IEnumerable<CustomUserColumn> _customUserColumns;
        readonly IDetailGridColumnTotalableResolver _columnTotalableResolver;
        readonly string _userId;
        readonly string _userName;

        /// <summary>
        /// Stores its arguments without validation.
        /// </summary>
        public MultiPagePrintableUserList(DataTable dt, IEnumerable<CustomUserColumn> customColumns, IDetailGridColumnTotalableResolver isTotalableResolver, string userId, string userName)
        {
            _sourceData = dt;
            _customUserColumns = customColumns;
            _columnTotalableResolver = isTotalableResolver;
            _userId = userId;
            _userName = userName;
        }

        protected override IDetailDocumentPaginatorSource CreateDetailPaginator()
        {
            // The grid view model wraps a table built from the source rows, custom columns and
            // totalable resolver.
            var vm = new UserListDataGridViewModel(new UserListDatagridTable(_sourceData, _customUserColumns, _columnTotalableResolver));
            return new DataGridReportPaginator(new[] {vm}, true)
            {
                // The title comes from the view model's list name. Fit-to-page is enabled only for
                // three or fewer columns, so a three-column list is scaled to fit and a
                // four-column list is not.
                Title = vm.ListName,
                FitToPage = (vm.ColumnCount <= 3),
                MajorityColumnSizing = true
            };
        }

        protected override IPrintableItem CreatePrintableItem(int pageNo, DocumentPage page)
        {
            // The name is Name followed directly by the page number with no separator, so "Users"
            // and page 2 give "Users2". Settings are copied onto the item at this moment.
            return new PrintableUserList(Name + pageNo, 
                                         page.Visual,
                                         page.ContentBox, 
                                         _userName, 
                                         _userId)
                                         {
                                             AgencyType = AgencyType,
                                             PageCategory = PageCategory,
                                             GroupCategory = GroupCategory,
                                             ShouldPrintWatermarks = ShouldPrintWatermarks,
                                             CustomWatermark = CustomWatermark,
                                             ShouldPrint = ShouldPrint,
                                             DuplexGroupName = DuplexGroupName,                                             
                                             BookmarkData = this.BookmarkData
                                         };
        }
    }
}
