/*
 * Turns a detail-grid cell and its data context into display text, and writes edited values back
 * to the row. Convert reads the cell's column descriptor and skips empty locked columns and rows
 * without a valid index. It then hands the row to FormatText, which defines one formatting rule
 * per column in a FormattingEngine and caches formatted strings by format and value. The object[]
 * overload also stores the column name, row and data context in fields that ConvertBack reads
 * later, so ConvertBack writes to the cell that was converted last. ClearRuleCache replaces the
 * engine and empties both caches together.
 */
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation;
using Sollavo.Runtime.Calculation.Formatting;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Presentation;
using Sollavo.Runtime.UI.ViewModel.Sheet;
using Sollavo.Runtime.UI.Views.Controls;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Sollavo.Runtime.Controls.Datagrid
{
    public class DetailDataGridColumnMultiValueConverter : IMultiValueConverter
    {
        #region Private variables

        /// <summary>
        /// Holds the column names whose rule was defined in the current FormattingEngine, mapped to
        /// that rule's format; only the key is checked, and the stored format is never compared.
        /// </summary>
        private readonly Dictionary<string, string> _defineRuleCache = new Dictionary<string, string>();
        /// <summary>
        /// Formatted text keyed by the format string followed by the value's string form, as built
        /// by GetKey.
        /// </summary>
        private readonly Dictionary<string, string> _formattedValueCache = new Dictionary<string, string>();
        private FormattingEngine _formattingEngine;
        private ValueFormattingServices _valueFormattingService;

        /// <summary>
        /// The column, row and data context of the most recent object[] Convert call; ConvertBack
        /// depends on them, and the other Convert overload leaves them untouched.
        /// </summary>
        private string _columnName;
        private object _data;
        private object _dataContext;

        #endregion Private variables

        public DetailDataGridColumnMultiValueConverter()
        {
            _formattingEngine = new FormattingEngine();
            // The service wraps this same engine, so rules defined through DefineFormattingRule
            // apply in FormatValue; ClearRuleCache must replace both together.
            _valueFormattingService = new ValueFormattingServices(_formattingEngine);
        }

        #region Public members

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values == null)
            {
                return string.Empty;
            }

            // values[0] must be the cell and values[1] its data context; an array with fewer than
            // two entries throws an IndexOutOfRangeException here.
            DataGridCell cell = values[0] as DataGridCell;
            _dataContext = values[1];
            if (cell == null || cell == DependencyProperty.UnsetValue || _dataContext == null || _dataContext == DependencyProperty.UnsetValue)
            {
                return null;
            }

            var colDesc = (IColumnDescriptor)cell.Column.Header;
            _columnName = colDesc.Name;

            // An empty locked column shows nothing, and the cell is also made unreachable by mouse
            // and keyboard.
            if (colDesc.Empty &&
                colDesc.CellLockState == CellPresentationLockState.Locked)
            {
                cell.IsHitTestVisible = false;
                cell.IsTabStop = false;
                return string.Empty;
            }

            var rowView = cell.DataContext as DetailRowView;
            if (rowView == null || !rowView.IsValidIndex)
            {
                // Binding not available, return empty string
                return string.Empty;
            }

            // Kept so that ConvertBack knows which row to write into.
            _data = rowView;

            return FormatText(parameter, colDesc, _columnName, rowView);
        }

        /// <summary>
        /// Formats like the binding overload, but it leaves the cell's hit-test and tab settings
        /// and the fields used by ConvertBack unchanged. The row that gets formatted comes from the
        /// cell's DataContext; rowView is only checked for null.
        /// </summary>
        public string Convert(DataGridCell cell, DetailRowView rowView, object parameter, CultureInfo culture)
        {
            if (cell == null || cell == DependencyProperty.UnsetValue ||
                rowView == null || rowView == DependencyProperty.UnsetValue)
            {
                return null;
            }

            var colDesc = (IColumnDescriptor)cell.Column.Header;
            var columnName = colDesc.Name;

            if (colDesc.Empty &&
                colDesc.CellLockState == CellPresentationLockState.Locked)
            {
                return string.Empty;
            }

            var datarowView = cell.DataContext as DetailRowView;
            if (datarowView == null || !datarowView.IsValidIndex)
            {
                // Binding not available, return empty string
                return string.Empty;
            }

            return FormatText(parameter, colDesc, columnName, datarowView);
        }

        #endregion Public members

        #region Private members

        private string FormatText(object parameter, IColumnDescriptor colDesc, string columnName, DetailRowView dv)
        {
            Variant value;
            string rslt = string.Empty;
            var valueFormat = colDesc.ValueFormat;
            if (valueFormat != null)
            {
                // Text is produced only when the column's rule can be defined; with no
                // ValueFormat, or with a rejected rule, the result stays an empty string.
                if (DefineFormattingRule(columnName, valueFormat.Format))
                {
                    value = ((RuntimeValue)dv[columnName]).Variant;

                    // create key from format value and source value
                    rslt = _formattedValueCache.GetOrAdd(GetKey(valueFormat, value), () => FormatValue(columnName, value));
                }
            }

            // If '$' is not needed
            if (bool.TryParse(parameter as string ?? string.Empty, out bool needDollarSign) && needDollarSign && rslt.StartsWith("$", StringComparison.CurrentCulture))
            {
                // Example: parameter "true" (in any casing bool.TryParse accepts) turns "$12.50"
                // into "12.50"; a missing or non-boolean parameter leaves the text unchanged.
                rslt = rslt.Substring(1);
            }

            return rslt;
        }

        private bool DefineFormattingRule(string columnName, string format)
        {
            // A failed definition is not cached, so it is tried again on the next call. A column
            // that is already cached keeps its first rule even if its format later differs, until
            // ClearRuleCache runs.
            if (!_defineRuleCache.ContainsKey(columnName))
            {
                if (!_formattingEngine.DefineRule(columnName, format))
                {
                    return false;
                }

                _defineRuleCache[columnName] = format;
            }

            return true;
        }

        private static string GetKey(ValueFormat valueFormat, Variant value)
        {
            // Plain concatenation: format "0.00" and value "3" give the key "0.003".
            return valueFormat.Format + value.AsString;
        }

        private string FormatValue(string columnName, Variant value)
        {
            return _valueFormattingService.FormatValue(columnName, value).Text;
        }

        /// <summary>
        /// Uses the state stored by the last object[] Convert call, and _data must be a
        /// DetailRowView. For a RichEditViewModel context the editor's Text is written instead of
        /// the incoming value. For a DetailDataGridViewModel, the target column is the one whose
        /// view position index equals the current column position, and such a column must exist for
        /// First to succeed. Returns null in every case.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            if (_dataContext is RichEditViewModel)
            {
                ((DetailRowView)_data)[_columnName] = ((RichEditViewModel)_dataContext).Text;
            }
            else if (_dataContext is DetailDataGridViewModel)
            {
                var vm = (DetailDataGridViewModel)_dataContext;
                int currentIndex = (_dataContext as IDataGridCellModel).CurrentPos.ColPos.Index;
                string columnName = vm.Table.Columns.First(c => c.ViewPosId.ColPos.Index == currentIndex).Name;

                ((DetailRowView)_data)[columnName] = value;
            }
            return null;
        }

        public void ClearRuleCache()
        {
            // A fresh engine drops every rule defined so far, so the rule cache must be emptied
            // with it or DefineFormattingRule would skip redefining them; formatted text is
            // cleared because it came from the old rules.
            _formattingEngine = new FormattingEngine();
            _valueFormattingService = new ValueFormattingServices(_formattingEngine);

            _defineRuleCache.Clear();
            _formattedValueCache.Clear();
        }

        #endregion Private members
    }
}
