/*
 * Builds or rebuilds a named data array from a row or column of column names, an optional row
 * count, an optional auto-number column and optional initial data. When the formula's previous
 * value is a data array, it is reshaped in place to the new column list and keeps its data.
 * Otherwise a fresh array is sized from the initial data or from the row count. The auto-number
 * column is then resolved and seeded one past the largest number it holds, and the array is
 * stamped with the function context's uniform id.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Sollavo.Core;
using Sollavo.Core.Matrix;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.FunctionSupport.BaseVisitors;
using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.Values.Arrays;

namespace Sollavo.Runtime.Calculation.Functions.Array
{
    [FunctionMetadata(440)]
    public class RuntimeFunctionArrcreate : IRuntimeFunction
    {
        public Variant Call(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
        {
            if (arguments.NumArguments < 1 || arguments.NumArguments > 6)
            {
                context.RecordErrorEvent("wrong number of arguments to function ARRCREATE");
                return RuntimeValueProxy.RuntimeErrorInvalidValue;
            }

            return Implementation(context, arguments);
        }

        /// <summary>
        /// Matches word characters with an optional "@" and digits suffix; only the part before "@"
        /// is used below.
        /// </summary>
        private static readonly Regex _reAutonumberCol = new Regex(@"^(\w+)(?:@(\d+))?$", RegexOptions.None, Constants.RegexTimeout);

        public Variant Implementation(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
        {
            bool failed = false;

            // Call accepts one or two arguments, but fewer than three (name, container type,
            // column names) fail here.
            if (arguments.NumArguments < 3)
                failed = true;

            string name = context.ExtractArgument(arguments, 0, ref failed, String.Empty);
            int containerType = context.ExtractArgument(arguments, 1, ref failed, 1);
            IMatrix<Variant> columnNamesMatrix = context.ExtractRangeArgument(arguments, 2, ref failed);
            int numRows = context.ExtractArgument(arguments, 3, ref failed, 0);
            string autoNumberCol = context.ExtractArgument(arguments, 4, ref failed, String.Empty);
            IMatrix<Variant> initializationData = context.ExtractRangeArgument(arguments, 5, ref failed);

            if (failed || columnNamesMatrix == null)
                return RuntimeValueProxy.RuntimeErrorInvalidValue;

            // Only container types 1 to 3 pass; types 1 and 3 are treated as sparse.
            if (failed || containerType < 1 || containerType > 3)
                return RuntimeValueProxy.RuntimeErrorInvalidValue;

            bool useColNames = containerType == 2 || containerType == 3;
            bool isSparse = containerType == 1 || containerType == 3;

            if (! columnNamesMatrix.Is1D())
            {
                context.RecordErrorEvent("ColumnNames should be a 1d range");
                return RuntimeValueProxy.RuntimeErrorInvalidValue;
            }

            // A single-row name range means the initialization data has one column per name; a
            // single-column name range means the data is transposed, one row per name.
            bool columnsDefined = columnNamesMatrix.NumRows == 1;
            // Sparse containers drop empty names, so ("a", "", "b") gives two columns.
            var columnNames = context.ResolveAndConvertToStrings(VariantConversionErrors.ConvertStrings, columnNamesMatrix.Items)
                .Where(s => ! isSparse || s.Length > 0)
                .ToList();

            if (columnNames.Count == 0)
            {
                context.RecordErrorEvent("No names found in columnNames range");
                return RuntimeValueProxy.RuntimeErrorInvalidValue;
            }

            DataArray testArray = null;
            // Reusing the previous value keeps existing rows across recalculation; numRows and
            // initialization data are ignored on this path.
            if (context.PriorFormulaValue.IsCellDataArray())
            {
                ICellDataArray cv = context.PriorFormulaValue.ActualValue<ICellDataArray>();
                CellDataArray cda = cv as CellDataArray;
                testArray = cda != null ? cda.Inner as DataArray : cv as DataArray;
            }

            if (testArray != null)
            {
                testArray.Name = name;
                int numNames = columnNames.Count;
                // Columns are put in name order by inserting missing names and swapping found ones
                // into place. With existing columns b, a, c and names a, b, column a is swapped to
                // 1, b is already at 2, and the surplus c is deleted below.
                for (int i = 1; i <= numNames; i++)
                {
                    string s = columnNames[i - 1];
                    int col = testArray.FindColumn(s);
                    if (col == 0)
                        testArray.InsertColumn(i, s);
                    else if (col != i)
                        testArray.SwapColumns(i, col);
                }

                if (testArray.NumCols > numNames)
                    testArray.DeleteColumns(numNames + 1, testArray.NumCols - numNames);
            }
            else
            {
                int numColumnNames = columnNames.Count;

                if (initializationData != null)
                {
                    // With vertical names the data's dimensions swap roles, so three names in a
                    // column and a 3-row by 5-column block give a 5-row array.
                    int ncols = columnsDefined ? initializationData.NumCols : initializationData.NumRows;
                    int nnames = columnsDefined ? initializationData.NumRows : initializationData.NumCols;

                    if (ncols != numColumnNames)
                    {
                        context.RecordErrorEvent("Initialization data for arrCreate has wrong number of columns");
                        return RuntimeValueProxy.RuntimeErrorInvalidValue;
                    }

                    testArray = new DataArray(nnames, numColumnNames, name, true);
                    if (columnsDefined)
                        initializationData.ForEach(MissingItemHandling.IgnoreEmptyCell, (pos, value) =>
                            testArray.SetItem(pos.MapRelativeTo(initializationData.Range.Cell1), value));
                    else
                        initializationData.ForEach(MissingItemHandling.IgnoreEmptyCell, (pos, value) =>
                            testArray.SetItem(pos.MapRelativeTo(initializationData.Range.Cell1).Transposed, value));
                }
                else
                {
                    testArray = new DataArray(numRows, numColumnNames, name, true);
                }

                foreach (var kvp in columnNames.WithIndex(1))
                {
                    testArray.SetColumnName(kvp.Key, kvp.Value);
                }
            }

            if (String.IsNullOrEmpty(autoNumberCol))
            {
                testArray.SetAutoNumberCol(0, 0);
            }
            else
            {
                var match = _reAutonumberCol.Match(autoNumberCol);
                if (!match.Success)
                {
                    context.RecordErrorEvent("Invalid auto column specification");
                    return RuntimeValueProxy.RuntimeErrorInvalidValue;
                }

                string autonumberColumnName = match.Groups[1].ToString();
                // A result of 0 from FindColumn means no name matched. The text is then tried as a
                // column number, and text that is neither a name nor a number is invalid.
                int autoColNum = testArray.FindColumn(autonumberColumnName);
                if (autoColNum == 0)
                {
                    if (!Int32.TryParse(autonumberColumnName, out autoColNum))
                        return RuntimeValueProxy.RuntimeErrorInvalidValue;
                }

                int start = 1;
                // The start is one past the largest numeric value in the column, and at least 1,
                // so values 3 and 7 give 8. A column number of 0 skips the scan and keeps a start
                // of 1.
                if (autoColNum > 0)
                {
                    for (int i = 1; i <= testArray.NumRows; i++)
                    {
                        Variant n = testArray.GetItem(MatrixPos.Create(i, autoColNum));
                        if (n.IsNumeric)
                            start = Math.Max(start, n.AsInt32 + 1);
                    }
                }

                testArray.SetAutoNumberCol(autoColNum, start);
            }

            testArray.ContainerUniformId = context.FunctionContext.UniformId;
            return RuntimeValueProxy.Proxy.CreateValue((ICellDataArray)testArray);
        }
    }
}
