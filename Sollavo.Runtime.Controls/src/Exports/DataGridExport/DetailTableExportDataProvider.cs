/*
 * Turns a detail table into ExportData: a header row of column titles followed by one row of
 * formatted text per DetailRowView. Only columns with a non-blank name are exported, and the data
 * rows use the same column order as the header. Each cell is formatted through a FormattingEngine
 * rule built from its column's ValueFormat. Progress goes through the callback after the header
 * and after each row.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System;
using Sollavo.Core;
using Sollavo.Runtime.Controls.Datagrid;
using Sollavo.Runtime.Calculation.Formatting;
using Sollavo.Runtime.Calculation.Values;


using System.Text.RegularExpressions;

namespace Sollavo.Runtime.Controls.Exports.DataGridExport
{
    public class DetailTableExportDataProvider
    {
        private readonly FormattingEngine _formattingEngine;
        private readonly ValueFormattingServices _valueFormattingService;

        public DetailTableExportDataProvider()
        {
            _formattingEngine = new FormattingEngine();
            _valueFormattingService = new ValueFormattingServices(_formattingEngine);
        }

        public ExportData GetData(IDetailTable table, CancellationToken cancellationToken, Action<ExportDataEvent> ReportProgress)
        {
            ExportData data = new ExportData();

            // A null table gives an empty ExportData and no progress events.
            if (table == null)
                return data;

            var rows = table.Data.DataView.OfType<DetailRowView>();
            var columns = table.FlattenColumns().Where(c => !c.Name.IsNullOrWhiteSpace()).ToArray();

            ReportProgress(ExportDataEvent.Started);

            data.Add(columns.Select(column =>
                {
                    // FriendlyColumnNames pairs a column name (Item2) with a display title
                    // (Item1). Without a matching pair, the column's header texts are joined with
                    // spaces after their HTML is stripped.
                    var toReturn = table.FriendlyColumnNames.FirstOrDefault(c => c.Item2 == column.Name);
                    return toReturn != null ? toReturn.Item1 : string.Join(" ", column.Headers.Select(StripHtmlTagsRegex));          
                }).ToList());
            
            ReportProgress(ExportDataEvent.ItemExported);

            foreach (var row in rows)
            {
                // Once cancellation is requested, each remaining row reports Aborted instead of
                // being added, and the loop still visits every row.
                if (cancellationToken.IsCancellationRequested)
                {
                    ReportProgress(ExportDataEvent.Aborted);
                }
                else
                {
                    data.Add(GetRowData(row, columns));
                    ReportProgress(ExportDataEvent.ItemExported);
                }
            }

            return data;
        }

        private static string StripHtmlTagsRegex(string source)
        {
            source = source.Replace("&nbsp;", " ");
            // The lazy pattern removes one tag at a time, so <b>Net</b> Sales becomes Net Sales.
            // Constants.RegexTimeout bounds how long the match may run.
            return Regex.Replace(source, "<.*?>", string.Empty, RegexOptions.None, Constants.RegexTimeout);
        }

        private List<string> GetRowData(DetailRowView row, IEnumerable<IColumnDescriptor> columns)
        {
            return columns
                .Where(col => !col.Name.IsNullOrEmpty())
                .Select(col =>  GetFormattedValue(col.ValueFormat, (RuntimeValue)row[col.Name]))
                .ToList();
        }

        private string GetFormattedValue(ValueFormat valueFormat, RuntimeValue value)
        {
            var result = string.Empty;
            // The same rule name is redefined for every cell, so the engine formats with the
            // current column's format. A null format or a failed definition gives an empty string.
            var ruleName = "DataGridFormattingRule";

            if (valueFormat != null && _formattingEngine.DefineRule(ruleName, valueFormat.Format))
                result = _valueFormattingService.FormatValue(ruleName, value.Variant).Text;
            

            return result;
        }
    }
    
}
