/*
 * Turns a calculated Variant into a comparable text form and back again. A scalar is stored as one
 * escaped string. An array is stored as the string #Array plus its column names and one string per
 * item, grouped into rows in row-then-column order. The public constructor fills this state from a
 * Variant and FromReadableLines fills it from text lines. ToReadableString writes it out, GetDiff
 * compares two instances, and GetArrayData rebuilds a value array. _arrayRange stays invalid for
 * scalars, which is how GetDiff and ToReadableString tell the two kinds apart.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Sollavo.Core.Matrix;
using Sollavo.Core.Values;
using Sollavo.Core.Values.Services;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.Values.Arrays;

namespace Sollavo.Runtime.Diagnostics.CalcRegression
{
    public class RegressionValue
    {
        private MatrixRange _arrayRange = MatrixRange.InvalidRange;
        private readonly string _valueString;

        private List<RegressionArrayRow> _arrayRows;

        private IList<string> _colNames;

        /// <summary>
        /// One array row held as strings. _rowNum is its 1-based row number and is used only to
        /// report where a differing item sits.
        /// </summary>
        private class RegressionArrayRow
        {
            public readonly string[] Values;
            private readonly int _rowNum;

            public RegressionArrayRow(int rowNum, List<Variant> values)
            {
                _rowNum = rowNum;
                Values = values.Select(x => GetValueString(Sanitize(x))).ToArray();
            }

            public RegressionArrayRow(int rowNum, IEnumerable<string> values)
            {
                _rowNum = rowNum;
                Values = values.ToArray();
            }

            /// <summary>
            /// Compares item by item over this row's length and returns a diff for the first
            /// mismatch only, so other must have at least as many items. Example: rows that differ
            /// only in their third item report row _rowNum, column 3.
            /// </summary>
            public Diff GetDiff(RegressionArrayRow other)
            {
                int colNum = 0;
                for (int i = 0; i < Values.Length; i++)
                {
                    colNum++;

                    string value = Values[i];
                    string otherValue = other.Values[i];

                    if (!value.Equals(otherValue))
                    {
                        MatrixPos pos = MatrixPos.Create(_rowNum, colNum);

                        string message = "Array sub-values differ at {0} ({1}) ({2})".FormatWith(pos.ToString(false, false), value, otherValue);
                        return new Diff(DiffType.ArraySubValue, message);
                    }
                }

                return null;
            }

            public string ToFormattedString()
            {
                return string.Join(RegressionValue.DelimiterStandard, Values);
            }

            /// <summary>
            /// A nested array is replaced by the text #Array, so a row item never expands into
            /// further rows.
            /// </summary>
            private Variant Sanitize(Variant value)
            {
                if (!(value.AsObject is IValueArray))
                {
                    return value;
                }

                return Variant.Create("#Array");
            }
        }

        private RegressionValue(string valueString)
        {
            _valueString = valueString;
        }

        public RegressionValue(Variant value)
        {
            _valueString = GetValueString(value);

            IValueArray valueArray = value.AsObject as IValueArray;
            StoreArrayData(valueArray);
        }

        private void StoreArrayData(IValueArray array)
        {
            if (array == null)
            {
                return;
            }

            _arrayRows = new List<RegressionArrayRow>();
            _arrayRange = array.Range;

            _colNames = new List<string>();
            // A blank column name falls back to its 1-based index. For names A and an empty
            // string, the second is stored as 2.
            for (int i = 1; i <= array.ColumnNames.Count; i++)
            {
                string name = array.ColumnNames[i - 1];
                if (name.IsNullOrWhiteSpace())
                {
                    name = i.ToString();
                }
                _colNames.Add(name);
            }

            // Items are sorted by row, then by column, and cut into rows whenever the row number
            // rises. Items at (1,1), (1,2), (2,1) and (2,2) give two rows of two. The last row is
            // added after the loop, so an array with no items still gets one empty row.
            var itemsInRowColOrder = array.ItemsWithPosition(MissingItemHandling.IncludeInvariant)
                                          .OrderBy(x => x.Position.Row)
                                          .ThenBy(x => x.Position.Column)
                                          .ToArray();

            List<Variant> rowValues = new List<Variant>();

            var currentRowNum = 1;

            foreach (var item in itemsInRowColOrder)
            {
                if (item.Position.Row > currentRowNum)
                {
                    RegressionArrayRow regressionArrayRow = new RegressionArrayRow(currentRowNum, rowValues);
                    _arrayRows.Add(regressionArrayRow);

                    currentRowNum = item.Position.Row;
                    rowValues = new List<Variant>();
                }

                rowValues.Add(item.Item);
            }

            RegressionArrayRow lastRegressionArrayRow = new RegressionArrayRow(currentRowNum, rowValues);
            _arrayRows.Add(lastRegressionArrayRow);
        }

        /// <summary>
        /// The regex form escapes the vertical bar, which Regex.Split would otherwise read as
        /// alternation.
        /// </summary>
        internal const string DelimiterRegex = @"\|@";
        internal const string DelimiterStandard = "|@";

        /// <summary>
        /// The checks run in this order. An array becomes #Array, an enhanced value gets a *E
        /// prefix and an error a *X prefix. An array reference is replaced by the string of the
        /// item it points at, and anything else uses its prefixed string. Carriage return, line
        /// feed and tab become backslash escapes so the value stays on one line of the text format.
        /// The recursive call skips this step, so escaping happens once, in the outer call. A null
        /// value gives an empty string.
        /// </summary>
        private static string GetValueString(Variant value, bool skipEscapes = false)
        {
            string outString = string.Empty;

            if (value == null)
            {
                return outString;
            }

            IValueArray valueArray = value.AsObject as IValueArray;

            if (valueArray != null)
            {
                outString = "#Array";
            }
            else if (value.IsEnhancedValue)
            {
                outString = "*E{0}".FormatWith(value.AsString);
            }
            else if (RuntimeRawValueExtensions.IsError(value))
            {
                outString = "*X{0}".FormatWith(value.AsString);
            }
            else if (value.IsArrayRef())
            {
                IValueArrayRef arrayRef = value.ActualValue<IValueArrayRef>();
                ICellData referencedSlot = arrayRef.Array.GetItem(arrayRef.ReferencedPosition);
                outString = GetValueString(referencedSlot.Value, skipEscapes: true);
            }
            else
            {
                outString = value.AsPrefixedString;
            }

            if (!skipEscapes)
            {
                outString = outString.Replace("\r", @"\r")
                                     .Replace("\n", @"\n")
                                     .Replace("\t", @"\t");
            }

            return outString;
        }

        /// <summary>
        /// A scalar renders as its string plus one line break. An array with at least one row and
        /// one column renders as #Array, then a header line of column names, then one line per row,
        /// with items joined by |@. For names A and B and two rows, that is four lines.
        /// </summary>
        public string ToReadableString()
        {
            StringBuilder builder = new StringBuilder(_valueString);

            if (_arrayRows != null && !_arrayRange.Invalid && _arrayRange.NumRows > 0 && _arrayRange.NumCols > 0)
            {
                builder.AppendLine();

                RegressionArrayRow header = new RegressionArrayRow(0, _colNames);
                builder.AppendLine(header.ToFormattedString());

                foreach (RegressionArrayRow regressionArrayRow in _arrayRows)
                {
                    string lineString = regressionArrayRow.ToFormattedString();
                    builder.AppendLine(lineString);
                }
            }
            else
            {
                builder.AppendLine();
            }

            return builder.ToString();
        }

        internal static RegressionValue FromReadableLines(IEnumerable<string> lines)
        {
            if (lines.IsNullOrEmpty())
            {
                throw new ArgumentException("Cannot build a RegressionValue from empty input.", nameof(lines));
            }

            IEnumerator<string> enumerable = lines.GetEnumerator();
            if (!enumerable.MoveNext())
            {
                return null;
            }

            string mainLine = enumerable.Current;
            if (!mainLine.Equals("#Array"))
            {
                return new RegressionValue(mainLine);
            }

            int colCount = int.MinValue;

            int rowNum = 0;
            var regressionArrayRows = new List<RegressionArrayRow>();
            List<string> headerColumns = null;
            while (enumerable.MoveNext())
            {
                string line = enumerable.Current;

                var columns = Regex.Split(line, DelimiterRegex);
                RegressionArrayRow regressionArrayRow = new RegressionArrayRow(++rowNum, columns);

                if (colCount == int.MinValue)
                {
                    colCount = regressionArrayRow.Values.Length;
                }

                if (headerColumns == null)
                {
                    headerColumns = regressionArrayRow.Values.ToList();
                    rowNum--;
                    continue;
                }

                regressionArrayRows.Add(regressionArrayRow);
            }

            var regressionValue = new RegressionValue("#Array")
            {
                _arrayRows = regressionArrayRows,
                _arrayRange = MatrixRange.Create(MatrixPos.Create(1, 1), MatrixPos.Create(rowNum, colCount)),
                _colNames = headerColumns
            };

            return regressionValue;
        }

        /// <summary>
        /// Two scalars compare by string. A scalar against an array gives a Value diff, and
        /// different ranges give an ArrayDimensions diff. Otherwise the rows are compared in order
        /// and the first row diff is returned.
        /// </summary>
        public Diff GetDiff(RegressionValue other)
        {
            if (_arrayRange.Invalid && other._arrayRange.Invalid)
            {
                bool areEqual = _valueString.Equals(other._valueString);
                if (!areEqual)
                {
                    return new Diff(DiffType.Value, string.Empty);
                }

                return null;
            }

            if ((_arrayRows != null && other._arrayRows == null) || (_arrayRows == null && other._arrayRows != null))
            {
                return new Diff(DiffType.Value, string.Empty);
            }

            if (_arrayRange != other._arrayRange)
            {
                string message = "Array dimensions differ: {0} vs. {1}".FormatWith(_arrayRange, other._arrayRange);
                return new Diff(DiffType.ArrayDimensions, message);
            }

            for (int i = 0; i < _arrayRows.Count; i++)
            {
                RegressionArrayRow thisArrayRow = _arrayRows[i];
                RegressionArrayRow otherArrayRow = other._arrayRows[i];

                Diff diff = thisArrayRow.GetDiff(otherArrayRow);
                if (diff != null)
                {
                    return diff;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns null when there are no rows. The array is sized as the row count by the first
        /// row's item count, column names are set from column 1, and each item is parsed by
        /// PrefixStringToVariant. An #Array item comes back as that literal text, not as a nested
        /// array.
        /// </summary>
        public IValueArray GetArrayData()
        {
            if (_arrayRows.IsNullOrEmpty()) return null;

            PrefixStringToVariant converter = new PrefixStringToVariant();
            int rowCount = _arrayRows.Count;
            int colCount = _arrayRows.First().Values.Length;

            var array = new CalcValueArray(rowCount, colCount, "");
            if (rowCount == 0 || colCount == 0) return array;

            int i = 1;
            foreach(var col in _colNames)
            {
                array.SetColumnName(i++, col);
            }

            for (int r = 1; r <= rowCount; r++)
            {
                RegressionArrayRow arrayRow = _arrayRows[r - 1];

                for (int c = 1; c <= colCount; c++)
                {
                    string strVal = arrayRow.Values[c - 1];
                    if (strVal.StartsWith("*"))
                    {
                        //Although the stored array always has column names, no indication of whether a cell contains a string/number is provided.
                        //Therefore if a value has a * prefix, the value is treated as a string
                        strVal = "S" + strVal.Substring(2);
                    }

                    Variant val = (strVal == "#Array") ?
                                    Variant.Create("#Array") :
                                    converter.ConvertValue(UnusedType.Default, strVal);
                    array.SetItem(r, c, val);
                }
            }

            return array;
        }
    }
}
