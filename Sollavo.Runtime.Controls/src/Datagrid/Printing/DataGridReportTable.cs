/*
 * Builds a printable DataTable from the detail rows of a data grid toolbar view model, turning
 * each cell into formatted text. The constructor sets up a formatting engine and then fills the
 * table, column names, display names and widths in one pass, optionally putting a row-number
 * column first. GetText formats values through that engine, caching rule definitions per instance
 * and formatted strings in a static dictionary that every instance shares. Lookup methods map
 * between column names, display names and descriptors by position. GetFormattedTotal sums the
 * numeric cells of a totalable column on demand, reading the view model's current rows.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Media;
using Sollavo.Runtime.Calculation.Formatting;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Presentation;

namespace Sollavo.Runtime.Controls.Datagrid.Printing
{
    public class DataGridReportTable : IDataGridReportTable, IDisposable
    {
        /// <summary>
        /// Name of the optional leading row-number column; it has no descriptor, so totals and
        /// descriptor lookups treat it specially.
        /// </summary>
        public static readonly string RowPositionColumnName = "_RowPosition_";
        /// <summary>
        /// FormattedValues is static, so every instance shares it. Rules belongs to each instance,
        /// since each instance has its own formatting engine. Rules maps a format string to
        /// the result of defining it in the formatting engine, and Dispose on any instance clears
        /// its own Rules and the shared FormattedValues for all instances.
        /// </summary>
        private readonly ConcurrentDictionary<string, bool> Rules = new ConcurrentDictionary<string, bool>();
        private static readonly ConcurrentDictionary<string, FormattedValue> FormattedValues = new ConcurrentDictionary<string, FormattedValue>();

        private readonly FormattingEngine _formattingEngine;
        private readonly ValueFormattingServices _valueFormattingService;
        private readonly DataGridToolbarViewModel _viewModel;

        /// <summary>
        /// When true, every column list and each table row carries one extra entry at index 0, so
        /// descriptor indexes are offset by one.
        /// </summary>
        private readonly bool _showRowPosition;

        public DataGridReportTable(DataGridToolbarViewModel viewModel, bool showRowPosition = false)
        {
            // Inizializza il motore di formattazione
            _formattingEngine = new FormattingEngine();
            _valueFormattingService = new ValueFormattingServices(_formattingEngine);

            _viewModel = viewModel;
            _showRowPosition = showRowPosition;
            // Runs last because it calls GetText, which needs the formatting engine and service,
            // and it reads _showRowPosition.
            CreateDataTable(viewModel);
        }

        private void CreateDataTable(DataGridToolbarViewModel viewModel)
        {
            // prepara intestazioni
            var columns = GetColumns(viewModel);
            var columnNames = new List<string>(columns.Select(c => c.Name));
            // Display text is the descriptor's ToString with trailing newline characters removed.
            var columnDisplayNames = new List<string>(columns.Select(c => c.ToString().TrimEnd(Environment.NewLine.ToCharArray())));

            // calcola dimensione colonne
            var columnWidths = new List<int>(columns.Select(c => c.Width));

            if (_showRowPosition)
            {
                columnNames.Insert(0, RowPositionColumnName);
                columnDisplayNames.Insert(0, " ");

                // The column is sized for the text of the total detail-row count, e.g. 250 rows
                // measures "250" at 9 points, since no printed position exceeds that count.
                var rowCount = viewModel.DataRowsCollection.OfType<DetailRowView>().Count().ToString(System.Globalization.CultureInfo.InvariantCulture);
                var rowPositionDisplayWidth = TextFormat.DefaultFormat.CreateFormattedText(rowCount, Sollavo.Core.Layout.Dimension.FromPoints(9).WpfUnits, Brushes.Black, TextFormattingMode.Ideal).Width;
                // Rounded up to a whole number so the widest position still fits.
                columnWidths.Insert(0, (int)Math.Ceiling(rowPositionDisplayWidth));
            }

            ColumnDescriptors = columns;
            ColumnNames = columnNames;
            ColumnDisplayNames = columnDisplayNames;
            ColumnWidths = columnWidths;

            // crea tabella
            Table = new DataTable("Data");

            // crea colonne
            foreach (var columnName in ColumnNames)
            {
                Table.Columns.Add(columnName, typeof(object));
            }

            // riempi righe
            var rowPosition = 1;
            // Each detail row becomes a lazy sequence of formatted texts, one per descriptor in
            // ColumnDescriptors order, which matches the table's columns after the optional
            // position column; formatting runs when ToArray is called.
            foreach (var itemsCollection in viewModel.DataRowsCollection.OfType<DetailRowView>()
                                                                        .Select(detailRowView => ColumnDescriptors.Select(cd => GetText(cd.ValueFormat, (RuntimeValue)detailRowView[cd.Name]))))
            {
                if (_showRowPosition)
                {
                    // Positions start at 1 and follow the order of the detail rows, so the third
                    // row gets "3".
                    Table.Rows.Add((new[] { (rowPosition++).ToString() }.Concat(itemsCollection)).ToArray());
                }
                else
                {
                    Table.Rows.Add(itemsCollection.ToArray());
                }
            }
        }

        private string GetText(ValueFormat valueFormat, RuntimeValue value)
        {
            if (valueFormat is null) return string.Empty;

            // Cache keys
            var ruleKey = valueFormat.Format;
            // The cache key puts the format length first and joins the format and the raw text
            // with a dot. For example, format "#,##0" with text "12" gives the key "5:#,##0.12".
            var formattedKey = GetHashCode(ruleKey, value.Variant.AsString);
            // The add factory defines the rule the first time a format is seen; the update lambda
            // keeps a true result and calls DefineRule again only when an earlier definition
            // returned false.
            Rules.AddOrUpdate(ruleKey,
                    (k) => _formattingEngine.DefineRule(k, valueFormat.Format),                                             // prima volta: definisco la regola
                    (k, val) => val || _formattingEngine.DefineRule(k, valueFormat.Format)                                  // volte successive: tengo traccia di result di primo passaggio.
                                                                                                                            //                      elabori solo se non sei già stato elaborato prima
                );

            // Formatting runs only on a cache miss, so a format and text pair already seen by any
            // instance returns the stored text without calling this instance's service.
            return FormattedValues.GetOrAdd(formattedKey,
                        (k) => _valueFormattingService.FormatValue(ruleKey, value.Variant)                                  // prima volta: formatto il valore.
                        ).Text;
        }

        /// <summary>
        /// Putting the length first keeps keys distinct when a dot appears in either part: format
        /// "a.b" with text "c" gives "3:a.b.c", while format "a" with text "b.c" gives "1:a.b.c".
        /// </summary>
        public static string GetHashCode(string format, string text) => $"{format?.Length}:{format}.{text}";

        public string GetFormattedTotal(string name)
        {
            if (RowPositionColumnName == name) return string.Empty; // Se è la prima colonna (posizione) non calcolo nulla.

            var columnDescriptor = GetColumnDescriptor(name);
            if (columnDescriptor is null || !columnDescriptor.IsTotalable) return string.Empty;

            // Reads the view model's rows at call time, so the total reflects its current rows
            // rather than the texts stored in Table.
            var enumerator = _viewModel.DataRowsCollection.OfType<DetailRowView>().GetEnumerator();
            var total = (decimal)0;
            while (enumerator.MoveNext())
            {
                var runtime = enumerator.Current[name] as RuntimeValue;

                // Cells that are unset, blank or non-numeric are skipped.
                if (runtime.IsSet && !string.IsNullOrWhiteSpace(runtime.AsString) && runtime.IsNumeric)
                {
                    total += runtime.AsDecimal;
                }
            }

            // A zero total, whether from cancelling values such as 3 and -3 or from having no
            // numeric cells, yields an empty string rather than a formatted zero.
            if (total != decimal.Zero)
            {
                return GetText(columnDescriptor.ValueFormat, RuntimeValue.Create(total));
            }
            return string.Empty;
        }

        /// <summary>
        /// Flattens the view model's columns: a column with child descriptors is replaced by those
        /// children in order; otherwise the column itself is kept.
        /// </summary>
        internal static List<IColumnDescriptor> GetColumns(DataGridToolbarViewModel viewModel)
        {
            var columns = new List<IColumnDescriptor>();
            foreach (IColumnDescriptor column in viewModel.Table.Columns)
            {
                if (column.ColumnDescriptors != null && column.ColumnDescriptors.Count() > 0)
                {
                    columns.AddRange(column.ColumnDescriptors);
                }
                else
                {
                    columns.Add(column);
                }
            }

            return columns;
        }

        public IColumnDescriptor GetColumnDescriptor(string columnName)
        {
            // The cast holds because CreateDataTable assigns List instances; a name that is not
            // found gives -1 and therefore null below.
            var index = ((List<string>)ColumnNames).IndexOf(columnName);

            // With the position column present, "_RowPosition_" at index 0 maps to -1 and returns
            // null, and every other name shifts down by one to reach its descriptor.
            var adjustedIndex = (_showRowPosition) ? index - 1 : index;

            return adjustedIndex < 0 || adjustedIndex >= ColumnDescriptors.Count() ? null : ColumnDescriptors.ElementAt(adjustedIndex);
        }

        public string GetDisplayName(string columnName)
        {
            // Relies on ColumnNames and ColumnDisplayNames being parallel lists with the same
            // positions, including the inserted position entry.
            return ColumnDisplayNames.ElementAt(((List<string>)ColumnNames).IndexOf(columnName));
        }

        public string GetColumnName(string displayName)
        {
            return ColumnNames.ElementAt(((List<string>)ColumnDisplayNames).IndexOf(displayName));
        }

        public DataTable Table { get; private set; }

        public IEnumerable<string> ColumnNames { get; private set; }

        public IEnumerable<string> ColumnDisplayNames { get; private set; }

        public IEnumerable<int> ColumnWidths { get; private set; }

        public IEnumerable<IColumnDescriptor> ColumnDescriptors { get; private set; }

        public void Dispose()
        {
            // The null check lets a second Dispose call skip the already disposed table.
            if (Table != null)
            {
                Table.Dispose();
                Table = null;
            }

            Rules.Clear();
            FormattedValues.Clear();

            // After disposal the lookup methods have no lists left to read.
            ColumnNames = null;
            ColumnDisplayNames = null;
            ColumnWidths = null;
            ColumnDescriptors = null;
        }
    }
}
