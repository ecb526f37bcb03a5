using System.Collections.Generic;
using System.Windows.Documents;
using Sollavo.Runtime.Controls.Datagrid;
using Sollavo.Runtime.Controls.Datagrid.Printing;
using Sollavo.Runtime.Presentation;
using Sollavo.Runtime.Presentation.Layout;

namespace Sollavo.Runtime.Printing.Models
{
    /// <summary>
    /// Used to create a detail-type printable item to be added to printing functionality
    /// </summary>
    public abstract class MultiPagePrintableDetailReport : IMultiPagePrintableItem
    {
        /// <summary>
        /// Creates the detail paginator to be used in the printable report.
        /// This is abstract so as to allow subclasses to create the paginator on a background thread if desired, for heavy-weight paginators.
        /// </summary>
        protected abstract IDetailDocumentPaginatorSource CreateDetailPaginator();

        /// <summary>
        /// Defaults: no duplex group, duplex allowed, watermarks off.
        /// </summary>
        protected MultiPagePrintableDetailReport()
        {
            DuplexGroupName = string.Empty;
            DuplexPrintOption = DuplexPrintOption.DuplexAllowed;
            ShouldPrintWatermarks = false;
            CustomWatermark = null;
        }

        public BookmarkData BookmarkData { get; set; }
        public string Name { get; set; }
        public string Nickname { get; set; }
        public bool ShouldPrint { get; set; }
        public bool AutosizeUserCells { get; set; }
        public PageCategory PageCategory { get; set; }
        public FormAgencyLevel AgencyType { get; set; }
        public PrintGroupCategory GroupCategory { get; set; }
        public DuplexPrintOption DuplexPrintOption { get; set; }
        public string DuplexGroupName { get; set; }
        public bool ShouldPrintWatermarks { get; set; }
        public LayedOutTextWatermark CustomWatermark { get; set; }

        /// <summary>
        /// Uses the default print layout.
        /// </summary>
        public IEnumerable<IPrintableItem> CreatePrintableItems() {
            return CreatePrintableItems(PrintLayout.DefaultPrintLayout);
        }

        public IEnumerable<IPrintableItem> CreatePrintableItems(IPrintLayout printLayout)
        {
            // The paginator is disposed only once enumeration finishes or the caller disposes the
            // enumerator. A partly read sequence keeps it alive until then.
            using (var paginator = CreateDetailPaginator())
            {
                // The page size must be set before the page count is computed, or the page breaks
                // would follow the old size.
                paginator.DocumentPaginator.PageSize = printLayout.GetPrintSize();
                paginator.DocumentPaginator.ComputePageCount();
                // The loop stops at the first null or Missing page, not at int.MaxValue.
                for (var i = 0; i < int.MaxValue; ++i)
                {
                    var page = paginator.DocumentPaginator.GetPage(i);
                    if (page == null || page == DocumentPage.Missing) yield break;
                    yield return CreatePrintableItem(i, page);
                    // Runs only when the caller moves to the next item. The page is disposed after
                    // its visual has been handed out in the printable item.
                    page.Dispose();
                }
            }
        }

        /// <summary>
        /// Creates the multi-page printable item.
        /// Intended for use when overriding CreatePrintableItems
        /// </summary>
        /// <param name="pageNo">The zero-based page number.</param>
        /// <param name="page">The paginated page.</param>
        protected virtual IPrintableItem CreatePrintableItem(int pageNo, DocumentPage page) {
            // Item names join the report name and the zero-based index, so "Report" gives
            // "Report0", "Report1" and so on.
            return new PrintableVisual(Name + pageNo, page.Visual, false, "", this.AgencyType)
            {
                PageCategory = this.PageCategory,
                GroupCategory = this.GroupCategory,
                ShouldPrintWatermarks = this.ShouldPrintWatermarks,
                CustomWatermark = this.CustomWatermark,
                ShouldPrint = this.ShouldPrint,
                DuplexGroupName = this.DuplexGroupName,
                AutosizeUserCells = this.AutosizeUserCells,
                BookmarkData = this.BookmarkData
            };
        }

        public FormSource FormSource => FormSource.NotApplicable;
        public string TableName => null;
        public string SheetName => null;
    }    
}
