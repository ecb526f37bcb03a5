/*
 * Shared helpers for diff report view models that turn regression cells, 1-based matrix positions
 * and form ids into display strings. GetValuesFromCell splits a cell into a name and either an
 * array or a one-line readable value. GetArrValue and GetColName then read that array with range
 * checks, and the Format methods merge the base and current names into one label.
 */
namespace Sollavo.Runtime.Controls.Diagnostics.InspectorTools.CalcRegressionDiff
{
    using System;
    using System.Windows;
    using Microsoft.Win32;
    using Sollavo.Core.Extensions;
    using Sollavo.Core.Matrix;
    using Sollavo.Core.Model;
    using Sollavo.Core.Values;
    using Sollavo.Runtime.Calculation.Values;
    using Sollavo.Runtime.Calculation.Values.Arrays;
    using Sollavo.Runtime.Diagnostics.CalcRegression;
    using Sollavo.Runtime.Structure.Forms.Masters;

    public abstract class BaseDiffReportViewModel : ViewModelBase
    {
        /// <summary>
        /// Always assigns all three outputs: a null cell gives an empty name and a null value and
        /// array. For a non-null cell, value is set only when the cell has no array data, so a
        /// caller gets either value or array.
        /// </summary>
        protected static void GetValuesFromCell(RegressionCell cell, out string name, out string value, out IValueArray array)
        {
            name = string.Empty;
            value = null;
            array = null;

            if (cell == null)
            {
                return;
            }

            name = cell.Name ?? string.Empty;

            array = cell.Value.GetArrayData();
            if (array == null)
            {
                // TrimEnd with the newline's characters strips any trailing carriage returns and
                // line feeds, so the readable form doesn't end with blank lines.
                value = cell.Value.ToReadableString().TrimEnd(Environment.NewLine.ToCharArray());
            }
        }

        /// <summary>
        /// Row and column are 1-based. A null array or any position outside 1..NumRows or
        /// 1..NumCols returns defaultValue without reading the matrix, so row 0 or column NumCols +
        /// 1 both give defaultValue.
        /// </summary>
        protected static string GetArrValue(IMatrix<Variant> array, int row, int col, string defaultValue = null)
        {
            if (array == null ||
                col < 1 || col > array.NumCols ||
                row < 1 || row > array.NumRows)
            {
                return defaultValue;
            }

            return array.GetItem(new MatrixPos(row, col)).AsString;
        }

        protected static string GetColName(IValueArrayBase array, int col, string defaultValue = null)
        {
            if (array == null ||
                col < 1 || col > array.NumCols)
            {
                return defaultValue;
            }

            // ColumnNames is 0-based while col is 1-based, so column 1 reads ColumnNames[0].
            return array.ColumnNames[col - 1];
        }

        protected static string FormatFormVersion(FormMasterId formId, string defaultValue)
        {
            // A null id or the default id yields defaultValue, so a version is shown only for a
            // specific form.
            if (formId == null || formId.Equals(FormMasterId.Default))
            {
                return defaultValue;
            }

            return formId.Version.ToString();
        }

        /// <summary>
        /// Names are compared ignoring case. Two different names give "A | B (pos)". Otherwise the
        /// first non-empty name is used, base before current, and with no names only the position
        /// is returned.
        /// </summary>
        protected static string FormatCellName(string baseCellName, string crrCellName, MatrixPos cellPos)
        {
            if (!string.IsNullOrEmpty(baseCellName) &&
                !string.IsNullOrEmpty(crrCellName) &&
                !baseCellName.Equals(crrCellName, StringComparison.OrdinalIgnoreCase))
            {
                return "{0} | {1} ({2})".FormatWith(baseCellName, crrCellName, cellPos.ToString(true, true));
            }

            if (!string.IsNullOrEmpty(baseCellName))
            {
                return "{0} ({1})".FormatWith(baseCellName, cellPos.ToString(true, true));
            }

            if (!string.IsNullOrEmpty(crrCellName))
            {
                return "{0} ({1})".FormatWith(crrCellName, cellPos.ToString(true, true));
            }

            return cellPos.ToString(true, true);
        }

        /// <summary>
        /// Same precedence as FormatCellName, but the column number leads. Base "Amt" and current
        /// "Total" in column 3 give "3 (Amt | Total)", while "Amt" and "AMT" give "3 (Amt)".
        /// </summary>
        protected static string FormatColumnName(string baseColName, string crrColName, int col)
        {
            if (!string.IsNullOrEmpty(baseColName) &&
                !string.IsNullOrEmpty(crrColName) &&
                !baseColName.Equals(crrColName, StringComparison.OrdinalIgnoreCase))
            {
                return "{0} ({1} | {2})".FormatWith(col, baseColName, crrColName);
            }

            if (!string.IsNullOrEmpty(baseColName))
            {
                return "{0} ({1})".FormatWith(col, baseColName);
            }

            if (!string.IsNullOrEmpty(crrColName))
            {
                return "{0} ({1})".FormatWith(col, crrColName);
            }

            // Invariant culture keeps the bare column number free of culture-specific formatting.
            return col.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
