/*
 * Builds a filled copy of a report template and pages it. The constructor parses a new
 * FlowDocument, fills its property fields and dynamic rows from the ReportData, raises
 * VisualVisited over the whole filled tree, and only then takes the FlowDocument's own paginator.
 * Because of that order, visit handlers see the final rows, and paging starts from content that no
 * longer changes. Every DocumentPaginator member forwards to that inner paginator.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using Sollavo.Runtime.Controls.Documents.Interfaces;

namespace Sollavo.Runtime.Controls.Documents
{
    /// <summary>
    /// Fills a report template with its data and pages the result. Each dynamic row of the template
    /// is replaced by rows built from the data table it names: a data table row gives one table row
    /// per data row with a cell per column; a header, page header or totals footer table is a list
    /// (one value per row) and gives one table row with a cell per value. The cells take the
    /// template style named, per column, by the style table that ReportProperties names for that
    /// row (row i of the style table for column i); an empty or unknown name leaves the cell
    /// unstyled. Property fields take their values from ReportDocumentValues (ReportTitle from the
    /// document).
    /// </summary>
    public class ReportPaginator : DocumentPaginator
    {
        private readonly ReportDocument _report;
        private readonly ReportData _data;
        private readonly FlowDocument _document;
        private readonly DocumentPaginator _paginator;

        public ReportPaginator(ReportDocument report, ReportData data)
        {
            _report = report;
            _data = data;
            // CreateFlowDocument parses XamlData anew on each call, so filling this copy never
            // touches the template that ReportDocument caches for PageWidth and PageHeight.
            _document = report.CreateFlowDocument();
            Fill();
            Visit(_document);
            _paginator = ((IDocumentPaginatorSource)_document).DocumentPaginator;
            // The page size is the document's full page width and height, padding included, unlike
            // ReportDocument.PageWidth, which subtracts the side padding.
            _paginator.PageSize = new Size(_document.PageWidth, _document.PageHeight);
        }

        public FlowDocument Document
        {
            get { return _document; }
        }

        private void Fill()
        {
            // Only the first ReportProperties element counts. Without one, every style table name
            // is null, GetDataTableByName returns null for it, and no cell gets a style from a
            // table.
            var properties = LogicalTree<ReportProperties>(_document).FirstOrDefault();
            if (properties != null)
                properties.ReportTitle = _report.ReportTitle;

            foreach (var field in LogicalTree<IPropertyValue>(_document).ToList())
            {
                object value;
                // ReportTitle always comes from the ReportDocument, even when ReportDocumentValues
                // has that key. A field whose name has no entry keeps its template value.
                if (field.PropertyName == "ReportTitle")
                    field.Value = _report.ReportTitle;
                else if (field.PropertyName != null && _data.ReportDocumentValues.TryGetValue(field.PropertyName, out value))
                    field.Value = value;
            }

            // The rows are collected first because the loop inserts and removes rows in the very
            // tree it walks.
            foreach (var row in LogicalTree<TableRow>(_document).ToList())
            {
                // A row that implements several of these interfaces takes the first match in this
                // order: page header, header, dynamic data table, data table.
                if (row is ITableRowForDynamicPageHeader pageHeader)
                    ReplaceWithList(row, pageHeader.TableName, properties?.PageHeaderCellStyleTableName);
                else if (row is ITableRowForDynamicHeader header)
                    ReplaceWithList(row, header.TableName, properties?.HeaderCellStyleTableName);
                else if (row is ITableRowForDynamicDataTable dynamicRow)
                {
                    // For example, TableName "Totals" with TotalsFooterCellStyleTableName
                    // "TotalsCellStyle" turns the row into one list row styled from the
                    // TotalsCellStyle table.
                    if (properties != null && dynamicRow.TableName + "CellStyle" == properties.TotalsFooterCellStyleTableName)
                        ReplaceWithList(row, dynamicRow.TableName, properties.TotalsFooterCellStyleTableName);
                    else
                        ReplaceWithRows(row, dynamicRow.TableName, properties?.CellStyleTableName, dynamicRow.CellStyle, dynamicRow.CellIndexToApplyStyle);
                }
                else if (row is ITableRowForDataTable dataRow)
                    ReplaceWithRows(row, dataRow.TableName, properties?.CellStyleTableName, null, -1);
            }
        }

        /// <summary>
        /// Reads column 0 of each data row. Three rows give one TableRow with three cells, where
        /// cell i takes style row i. A missing or empty table inserts nothing, so the template row
        /// simply disappears.
        /// </summary>
        private void ReplaceWithList(TableRow templateRow, string tableName, string styleTableName)
        {
            var group = (TableRowGroup)templateRow.Parent;
            var table = _data.GetDataTableByName(tableName);
            var styles = StyleNames(styleTableName);
            if (table != null && table.Rows.Count > 0)
            {
                var row = new TableRow();
                for (int i = 0; i < table.Rows.Count; i++)
                    row.Cells.Add(CreateCell(table.Rows[i][0], StyleAt(styles, i)));
                group.Rows.Insert(group.Rows.IndexOf(templateRow), row);
            }
            group.Rows.Remove(templateRow);
        }

        /// <summary>
        /// Each new row goes in at the template's position, and index++ keeps the data order. The
        /// template row is removed last, so the new rows end up exactly where it stood. A missing
        /// table only removes the template row.
        /// </summary>
        private void ReplaceWithRows(TableRow templateRow, string tableName, string styleTableName, Style cellStyle, int cellIndexToApplyStyle)
        {
            var group = (TableRowGroup)templateRow.Parent;
            var table = _data.GetDataTableByName(tableName);
            var styles = StyleNames(styleTableName);
            var index = group.Rows.IndexOf(templateRow);
            if (table != null)
            {
                foreach (DataRow dataRow in table.Rows)
                {
                    var row = new TableRow();
                    for (int col = 0; col < table.Columns.Count; col++)
                    {
                        // The row's own CellStyle replaces the style table only in column
                        // cellIndexToApplyStyle. A value of -1 matches no column.
                        var style = col == cellIndexToApplyStyle && cellStyle != null ? cellStyle : StyleAt(styles, col);
                        row.Cells.Add(CreateCell(dataRow[col], style));
                    }
                    group.Rows.Insert(index++, row);
                }
            }
            group.Rows.Remove(templateRow);
        }

        private static TableCell CreateCell(object value, Style style)
        {
            // Both null and DBNull print as empty text.
            var text = value == null || value == DBNull.Value ? string.Empty : value.ToString();
            var cell = new TableCell(new Paragraph(new Run(text)));
            if (style != null)
                cell.Style = style;
            return cell;
        }

        private IList<string> StyleNames(string styleTableName)
        {
            var styleTable = _data.GetDataTableByName(styleTableName);
            if (styleTable == null)
                return new string[0];
            // Column 0 of each style row holds a resource key. A value that is not a string
            // becomes null and leaves that cell unstyled.
            return styleTable.Rows.Cast<DataRow>().Select(r => r[0] as string).ToList();
        }

        private Style StyleAt(IList<string> styleNames, int index)
        {
            // An index past the last style row, or an empty name, gives no style. A key that is
            // not found, or a resource that is not a Style, also yields null.
            if (index >= styleNames.Count || string.IsNullOrEmpty(styleNames[index]))
                return null;
            return _document.TryFindResource(styleNames[index]) as Style;
        }

        /// <summary>
        /// Entering is raised before the children are visited and leaving after all of them. The
        /// child list is copied before recursing, so a handler that changes the children does not
        /// break the walk.
        /// </summary>
        private void Visit(DependencyObject element)
        {
            _report.OnVisualVisited(element, true);
            foreach (var child in LogicalTreeHelper.GetChildren(element).OfType<DependencyObject>().ToList())
                Visit(child);
            _report.OnVisualVisited(element, false);
        }

        /// <summary>
        /// Lazy, depth-first, in pre-order: each element is yielded before its descendants.
        /// </summary>
        private static IEnumerable<T> LogicalTree<T>(DependencyObject element)
        {
            if (element is T self)
                yield return self;
            foreach (var child in LogicalTreeHelper.GetChildren(element).OfType<DependencyObject>())
            {
                foreach (var item in LogicalTree<T>(child))
                    yield return item;
            }
        }

        public override DocumentPage GetPage(int pageNumber)
        {
            return _paginator.GetPage(pageNumber);
        }

        public override bool IsPageCountValid
        {
            get { return _paginator.IsPageCountValid; }
        }

        public override int PageCount
        {
            get { return _paginator.PageCount; }
        }

        public override Size PageSize
        {
            get { return _paginator.PageSize; }
            set { _paginator.PageSize = value; }
        }

        public override IDocumentPaginatorSource Source
        {
            get { return _document; }
        }

        public override void ComputePageCount()
        {
            _paginator.ComputePageCount();
        }
    }
}
