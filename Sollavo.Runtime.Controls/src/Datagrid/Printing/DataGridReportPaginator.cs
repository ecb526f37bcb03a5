/*
 * Turns a collection of DataGridToolbarViewModel instances into one printable WPF document by
 * chaining per-grid paginators. A task created in the constructor but started only on the first
 * Paginators read turns each view model into a DataGridReportTable plus either its whole DataTable
 * or page-width slices of it. Paginators then wraps each slice in a ReportPaginator driven by a
 * XAML template, with styles, headers and totals supplied as named DataTables, and merges each
 * grid's slices. ComputePageCount pushes PageSize into each merged paginator and sums their pages,
 * and GetPage maps a document-wide page number onto the right one. FitToPage, PageSize,
 * MajorityColumnSizing, Title and the user fields should be set before the first Paginators read
 * or ComputePageCount call.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Documents;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.Formatting;
using Sollavo.Runtime.Controls.Documents;
using Sollavo.Runtime.Controls.Properties;
using Sollavo.Runtime.Presentation;

namespace Sollavo.Runtime.Controls.Datagrid.Printing
{
    public class DataGridReportPaginator : DocumentPaginator, IDetailDocumentPaginatorSource, IDisposable
    {
        /// <summary>
        /// Per grid, in view-model order: the report table and its printable slices, each slice
        /// paired with the pixel widths of its columns.
        /// </summary>
        private Task<IEnumerable<Tuple<IDataGridReportTable, IEnumerable<Tuple<DataTable, IEnumerable<int>>>>>> _reportDataFactory;
        private IEnumerable<DataGridToolbarViewModel> _viewModels;

        private readonly bool _showRowPosition;

        /// <summary>
        /// Cache of merged per-grid paginators; rebuilt from the task's already computed result
        /// whenever ComputePageCount clears it.
        /// </summary>
        private IEnumerable<DocumentPaginator> _paginators;
        /// <summary>
        /// Stays 0 until ComputePageCount runs.
        /// </summary>
        private int _pageCount;
        private Size _pageSize;
        private bool _isDisposed;

        /// <summary>
        /// Leaves the view models null, the page size at its default of zero by zero, and row
        /// positions off.
        /// </summary>
        public DataGridReportPaginator()
        {
            _reportDataFactory = new Task<IEnumerable<Tuple<IDataGridReportTable, IEnumerable<Tuple<DataTable, IEnumerable<int>>>>>>(CreateReportDataTables);
        }

        public DataGridReportPaginator(IEnumerable<DataGridToolbarViewModel> viewModels,
                                       bool showRowPosition = true)
        {
            _viewModels = viewModels;
            _showRowPosition = showRowPosition;
            // 8.5 x 11 inches at WPF's 96 units per inch gives 816 x 1056.
            _pageSize = new Size(816, 1056); // US Letter
            // The task starts on the first Paginators access, so FitToPage and PageSize set after
            // construction are seen when it runs on a worker thread.
            _reportDataFactory = new Task<IEnumerable<Tuple<IDataGridReportTable, IEnumerable<Tuple<DataTable, IEnumerable<int>>>>>>(CreateReportDataTables);
        }

        private IEnumerable<Tuple<IDataGridReportTable, IEnumerable<Tuple<DataTable, IEnumerable<int>>>>> CreateReportDataTables()
        {
            // With no view models, the result is empty and Paginators yields no paginators.
            if(_viewModels.IsNullOrEmpty())
            {
                return Enumerable.Empty<Tuple<IDataGridReportTable, IEnumerable<Tuple<DataTable, IEnumerable<int>>>>>();
            }

            // Grids are built in parallel, and their order in the report follows the order of the
            // view models.
            var list = _viewModels.AsParallel().AsOrdered().Select(model =>
            {
                var t = new DataGridReportTable(model, _showRowPosition);
                IEnumerable<Tuple<DataTable, IEnumerable<int>>> tables;

                // FitToPage keeps each grid as a single table whose widths are shrunk later in
                // CreateReportPaginator; otherwise DataTablePaginator splits the table so each
                // slice fits PageSize.
                if(FitToPage)
                {
                    tables = new[] { new Tuple<DataTable, IEnumerable<int>>(t.Table, t.ColumnWidths) };
                }
                else
                {
                    tables = DataTablePaginator.PaginateIntoTables(t.Table, PageSize, t.ColumnWidths);
                }

                return new Tuple<IDataGridReportTable, IEnumerable<Tuple<DataTable, IEnumerable<int>>>>(t, tables);
            }).ToList();

            return list;
        }

        /// <summary>
        /// Merges one grid's slices into a single paginator at PageSize; only the first slice is
        /// treated as the front page, so it alone gets the title, row-position styling and the
        /// totals caption. Returns null when the grid produced no slices.
        /// </summary>
        private DocumentPaginator CreateReport(IDataGridReportTable source,
                                               IEnumerable<Tuple<DataTable, IEnumerable<int>>> paginatedTables)
        {
            if(paginatedTables.IsNullOrEmpty())
            {
                return null;
            }

            bool frontPage = true;
            var paginators = new List<DocumentPaginator>();
            foreach(var t in paginatedTables)
            {
                var paginator = CreateReportPaginator(source, t, "DetailReportTemplate.xaml", frontPage);
                paginators.Add(paginator);
                frontPage = false;
            }

            return new DocumentPaginatorMerger(paginators, PageSize);
        }

        /// <summary>
        /// Builds the paginator for one slice: the VisualVisited handler rewrites the template's
        /// column definitions from the slice widths, and the ReportData tables feed headers, cell
        /// styles, rows and totals.
        /// </summary>
        public DocumentPaginator CreateReportPaginator(IDataGridReportTable source,
                                                       Tuple<DataTable, IEnumerable<int>> t,
                                                       string templateName,
                                                       bool frontPage = false)
        {
            var document = new ReportDocument();
            document.VisualVisited +=
                (s, o, start) =>
                {
                    // Acts only when a visit starts on a Table, and below only on the one named
                    // Table1; the template's own columns are discarded and replaced one per width.
                    if(!start || !(o is Table))
                    {
                        return;
                    }

                    var documentTable = o as Table;
                    if(documentTable.Name != "Table1")
                    {
                        return;
                    }

                    documentTable.Columns.Clear();
                    var widths = new List<int>(t.Item2);
                    var totalWidth = t.Item2.Sum(w => w);
                    // Example: widths 400 and 600 (total 1000) on an 816-wide page give slop 184 +
                    // 100 = 284, so the widths become 400 - 113.6 = 286 and 600 - 170.4 = 429
                    // after truncation, leaving about 100 units spare.
                    if(FitToPage && totalWidth > document.PageWidth)
                    {
                        // Shrink widths to fit within page.
                        var slop = Math.Abs(document.PageWidth - totalWidth) + 100;
                        for(int pos = 0; pos < widths.Count; pos++)
                        {
                            double width = widths[pos];
                            widths[pos] = (int) (width - slop * (width / totalWidth));
                        }
                    }

                    if(MajorityColumnSizing)
                    {
                        // Needs at least one width, since Max throws on an empty list; every
                        // column tied for widest gets Auto sizing and the rest keep fixed pixel
                        // widths.
                        var widest = widths.Max();
                        foreach(var width in widths)
                        {
                            GridUnitType unit = (width == widest
                                                        ? GridUnitType.Auto
                                                        : GridUnitType.Pixel);
                            documentTable.Columns.Add(new TableColumn
                                              {
                                                  Width = new GridLength(width, unit)
                                              });
                        }
                    }
                    else
                    {
                        for(int pos = 0; pos < widths.Count; pos++)
                        {
                            // The last column takes its width as a star weight, so it absorbs
                            // whatever space the fixed columns leave.
                            GridUnitType unit = (pos == widths.Count - 1
                                                        ? GridUnitType.Star
                                                        : GridUnitType.Pixel);
                            documentTable.Columns.Add(new TableColumn
                                              {
                                                  Width = new GridLength(widths[pos], unit)
                                              });
                        }
                    }
                };

            document.ReportTitle = (frontPage ? Title : string.Empty);
            document.XamlData = GetXamlReportTemplate(templateName);
            // Images resolve against the current working directory, while GetXamlReportTemplate
            // looks beside the executing assembly; the two can differ.
            document.XamlImagePath = Path.Combine(Environment.CurrentDirectory, @"Templates\");

            var reportData = new ReportData();
            var table = t.Item1;
            reportData.ReportDocumentValues.Add("PrintDate", DateTime.Now);
            reportData.DataTables.Add(CreatePageHeaderCellStyleTable(table));
            reportData.DataTables.Add(CreateHeaderCellStyleTable(table, frontPage));
            reportData.DataTables.Add(CreateTotalsFooterCellStyleTable(table, frontPage));
            reportData.DataTables.Add(CreateCellStyleTable(source, table, frontPage));
            // The page header table is added only when a user name or id is set; its two rows pair
            // with the two rows of the page header style table.
            if(!string.IsNullOrEmpty(UserName) ||
               !string.IsNullOrEmpty(UserId))
            {
                reportData.DataTables.Add(GetPageHeadersTable(table));
            }

            reportData.DataTables.Add(GetHeadersTable(source, table));
            reportData.DataTables.Add(table);
            reportData.DataTables.Add(CreateTotalTable(source, table, frontPage));

            return new ReportPaginator(document, reportData);
        }

        /// <summary>
        /// Prefers a template file in the Templates folder beside the executing assembly; the
        /// embedded resource used as fallback is always DetailReportTemplate, whatever name was
        /// asked for.
        /// </summary>
        private static string GetXamlReportTemplate(string templateName)
        {
            // Check if the Templates folder under the executable path contains the template;
            // otherwise the embedded resource is used.
            var executableDirectory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            var templateFilePath = Path.Combine(executableDirectory, @"Templates", templateName);
            if(!File.Exists(templateFilePath))
            {
                return Resources.DetailReportTemplate;
            }

            using(var r = new StreamReader(new FileStream(templateFilePath, FileMode.Open, FileAccess.Read)))
            {
                return r.ReadToEnd();
            }
        }

        /// <summary>
        /// Fixed two-row style list: left alignment for the first page-header value and right
        /// alignment for the second.
        /// </summary>
        private static DataTable CreatePageHeaderCellStyleTable(DataTable table)
        {
            var t = new DataTable("PageHeaderCellStyle");
            t.Columns.Add();
            t.Rows.Add("LeftAlignedNoBorderCellStyle");
            t.Rows.Add("RightAlignedNoBorderCellStyle");
            return t;
        }

        private DataTable CreateHeaderCellStyleTable(DataTable table,
                                                     bool frontPage)
        {
            // Passing no source makes every alignment lookup return an empty style, so header
            // cells only get the row-position style in the first column of the front page.
            return CreateStyleTable(null, "HeaderCellStyle", table, frontPage);
        }

        private DataTable CreateTotalsFooterCellStyleTable(DataTable table,
                                                           bool frontPage)
        {
            var t = new DataTable("TotalsFooterCellStyle");
            t.Columns.Add();
            // On the front page the first column (and the second when row positions are shown)
            // holds the position blank and the total caption, so those are left aligned. Example:
            // with row positions and 5 columns, the styles are left, left, right, right, right.
            var position = (_showRowPosition ? 2 : 1);
            for(int col = 0; col < table.Columns.Count; col++)
            {
                t.Rows.Add(frontPage && col < position
                                   ? "LeftAlignedNoBorderCellStyle"
                                   : "RightAlignedNoBorderCellStyle");
            }
            return t;
        }

        private DataTable CreateCellStyleTable(IDataGridReportTable source, DataTable table, bool frontPage)
        {
            return CreateStyleTable(source, "CellStyle", table, frontPage);
        }

        /// <summary>
        /// Produces one style name per column of the slice, in column order.
        /// </summary>
        private DataTable CreateStyleTable(IDataGridReportTable source,
                                           string styleTableName,
                                           DataTable table,
                                           bool frontPage)
        {
            var t = new DataTable(styleTableName);
            t.Columns.Add();
            for(int col = 0; col < table.Columns.Count; col++)
            {
                // Continuation slices carry no row-position column, so only the front page styles
                // column 0 this way.
                if(col == 0 && _showRowPosition &&
                   frontPage)
                {
                    t.Rows.Add("RowPositionColumnStyle");
                    continue;
                }

                t.Rows.Add(GetTextHorizontalAlignmentStyle(source, table.Columns[col].ColumnName));
            }
            return t;
        }

        /// <summary>
        /// Looks up the first column descriptor with a matching name and maps its alignment to a
        /// style name; no source, no match, or an alignment other than left, right or center all
        /// yield an empty string.
        /// </summary>
        private static string GetTextHorizontalAlignmentStyle(IDataGridReportTable source,
                                                              string columnName)
        {
            if(source == null)
            {
                return string.Empty;
            }

            var c = source.ColumnDescriptors.FirstOrDefault(c1 => c1.Name == columnName);
            if(c == null)
            {
                return string.Empty;
            }

            var alignment = c.CellFormat.TextAlignmentForCellFormat(GetVariantFromValueFormat(c.ValueFormat));
            switch(alignment)
            {
                case TextAlignment.Left:
                    return "LeftAlignedCellStyle";

                case TextAlignment.Right:
                    return "RightAlignedCellStyle";

                case TextAlignment.Center:
                    return "CenterAlignedCellStyle";

                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Gives the alignment lookup a sample value: a format containing '#' or '%' is treated as
        /// numeric and passed the number 0; any other format gets an empty string.
        /// </summary>
        private static Variant GetVariantFromValueFormat(ValueFormat valueFormat)
        {
            if(!valueFormat.Format.Contains("#") && !valueFormat.Format.Contains("%"))
            {
                return Variant.EmptyString;
            }

            return Variant.Create(0);
        }

        /// <summary>
        /// Row order is user name then user id; either may be null or empty when only the other is
        /// set.
        /// </summary>
        private DataTable GetPageHeadersTable(DataTable table)
        {
            var t = new DataTable("PageHeader");
            t.Columns.Add();
            t.Rows.Add(UserName);
            t.Rows.Add(UserId);
            return t;
        }

        private static DataTable GetHeadersTable(IDataGridReportTable source,
                                                 DataTable table)
        {
            var t = new DataTable("Header");
            t.Columns.Add();
            // One display name per column, in the slice's column order.
            foreach(DataColumn c in table.Columns)
            {
                t.Rows.Add(source.GetDisplayName(c.ColumnName));
            }
            return t;
        }

        private DataTable CreateTotalTable(IDataGridReportTable source,
                                           DataTable table,
                                           bool frontPage)
        {
            var t = new DataTable("TotalsFooter");
            t.Columns.Add();
            // When no column can be totalled, the footer table has its column but no rows.
            if(!source.ColumnDescriptors.Any(c => c.IsTotalable))
            {
                return t;
            }

            // Front page with row positions: column 0 blank and column 1 the caption; front page
            // without: column 0 is the caption; on continuation slices both are -1, so no column
            // matches and every column shows a total.
            var titlePosition = (frontPage && _showRowPosition ? 1 : (frontPage ? 0 : -1));
            var blankPosition = (frontPage && _showRowPosition ? 0 : -1);
            for(int col = 0; col < table.Columns.Count; col++)
            {
                if(col == blankPosition)
                {
                    t.Rows.Add("");
                }
                else if(col == titlePosition)
                {
                    t.Rows.Add(Resources.TotalTitle);
                }
                else
                {
                    t.Rows.Add(GetTotal(source, table.Columns[col]));
                }
            }

            return t;
        }

        private static string GetTotal(IDataGridReportTable source,
                                       DataColumn column)
        {
            // The formatted total comes from the report table by column name, including for
            // columns that are not totalable.
            return source.GetFormattedTotal(column.ColumnName);
        }

        public IEnumerable<DocumentPaginator> Paginators
        {
            get
            {
                // Returns the cached list while it exists, so the task runs at most once; later
                // rebuilds reuse its tables and do not re-split them for a changed PageSize or
                // FitToPage.
                if(_paginators != null)
                {
                    return _paginators;
                }

                if(_reportDataFactory.Status == TaskStatus.Created)
                {
                    _reportDataFactory.Start();
                }
                // Result blocks until the grids are built; the list holds one entry per grid, in
                // view-model order.
                _paginators = _reportDataFactory.Result
                                                .Select(rp => CreateReport(rp.Item1, rp.Item2))
                                                .ToList();
                return _paginators;
            }
        }

        public bool FitToPage
        {
            get;
            set;
        }

        public bool MajorityColumnSizing
        {
            get;
            set;
        }

        public string UserName
        {
            get;
            set;
        }

        public string UserId
        {
            get;
            set;
        }

        /// <summary>
        /// Walks the paginators, subtracting each one's page count until the number falls inside
        /// one. Example: counts 3 and 5 with pageNumber 4 give 4 - 3 = 1, so page 1 of the second
        /// paginator. A number past the end returns null.
        /// </summary>
        public override DocumentPage GetPage(int pageNumber)
        {
            int realPosition = pageNumber;
            DocumentPage page = null;
            foreach(var p in Paginators)
            {
                if(realPosition < p.PageCount)
                {
                    page = p.GetPage(realPosition);
                    break;
                }
                realPosition -= p.PageCount;
            }
            return page;
        }

        /// <summary>
        /// Reports a valid count at all times, so callers must run ComputePageCount themselves
        /// before relying on PageCount.
        /// </summary>
        public override bool IsPageCountValid
        {
            get
            {
                return true;
            }
        }

        public override int PageCount
        {
            get
            {
                return _pageCount;
            }
        }

        public override Size PageSize
        {
            get
            {
                return _pageSize;
            }
            set
            {
                _pageSize = value;
            }
        }

        public override void ComputePageCount()
        {
            // Dropping the cache makes the next Paginators read build fresh paginators from the
            // stored grid data.
            DisposeCachedPaginators();
            _pageCount = 0;
            if(Paginators.IsNullOrEmpty())
            {
                return;
            }

            // Each child gets this paginator's page size before counting its pages, so the summed
            // count matches the size pages will be produced at.
            Paginators.ForEach(p =>
                               {
                                   p.PageSize = PageSize;
                                   p.ComputePageCount();
                               });
            _pageCount = Paginators.Sum(p => p.PageCount);
        }

        public override IDocumentPaginatorSource Source
        {
            get
            {
                return this;
            }
        }

        public DocumentPaginator DocumentPaginator
        {
            get
            {
                return this;
            }
        }

        public string Title
        {
            get;
            set;
        }

        /// <summary>
        /// Disposes only paginators that implement IDisposable, then clears the cache so the next
        /// read rebuilds it.
        /// </summary>
        private void DisposeCachedPaginators()
        {
            if(_paginators.IsNullOrEmpty())
            {
                return;
            }

            _paginators.ForEach(p =>
                                {
                                    if(p is IDisposable)
                                    {
                                        (p as IDisposable).Dispose();
                                    }
                                });
            _paginators = null;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Runs once; later calls return at the guard.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if(_isDisposed)
            {
                return;
            }

            if(disposing)
            {
                DisposeCachedPaginators();
                // An unstarted task is left alone, since reading Result on a task that was never
                // started would wait indefinitely.
                bool started = _reportDataFactory.Status != TaskStatus.Created;
                var data = started ? _reportDataFactory.Result : null;
                if(data != null)
                {
                    data.ForEach(rd =>
                                 {
                                     if(rd.Item1 is IDisposable)
                                     {
                                         (rd.Item1 as IDisposable).Dispose();
                                     }

                                     // Each slice's DataTable is disposed as well as the report
                                     // table it came from.
                                     rd.Item2.ForEach(i => i.Item1.Dispose());
                                 });
                }

                // Only a started task is disposed; by now Result has been read, so it has
                // finished.
                if(started)
                {
                    _reportDataFactory.Dispose();
                }
                _reportDataFactory = null;
                _viewModels = null;
            }
            _isDisposed = true;
        }
    }
}
