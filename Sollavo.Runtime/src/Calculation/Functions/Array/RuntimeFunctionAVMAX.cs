/*
 * Holds two vertical maximum functions. The first hands its curried array-and-column state to a
 * shared min/max helper with Math.Max. The second groups rows by a vertical list of group numbers
 * and keeps the largest numeric value per group for each data column. Its result has one row per
 * group and one column per data column, named after the source columns.
 */
using Sollavo.Core.Collections;
using Sollavo.Core.Matrix;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.FunctionSupport.BaseVisitors;
using Sollavo.Runtime.Calculation.FunctionSupport.Currying;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.Values.Arrays;
using System;
using System.Linq;

namespace Sollavo.Runtime.Calculation.Functions.Array
{
    //RuntimeFunctionAvmax.cs

    #region AVMAX

	[FunctionMetadata(406)]
	public class RuntimeFunctionAvmax : CurryArraysWithColumns, IRuntimeFunction
	{
		public override Variant GetResult(IRuntimeFunctionContext context, PersistentStack<ArrayOrColumn> state)
		{
			// Math.Max is the reduction passed to the shared helper, applied in the vertical
			// direction.
			return ArrayRuntimeFunctionHelpers.GetMinMaxArrayResult(context, state, ArrayFunctionDirection.Vertical, Math.Max);
		}
	}

    #endregion

    //RuntimeFunctionAvmaxg.cs
    #region AVMAXG

    [FunctionMetadata(484)]
    public class RuntimeFunctionAvmaxg : IRuntimeFunction
    {
		public Variant Call(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
        {
            if (arguments.NumArguments < 2 || arguments.NumArguments > 30)
            {
                context.RecordErrorEvent("wrong number of arguments to function AVMAXG");
                return RuntimeValueProxy.RuntimeErrorInvalidValue;
            }

            return Implementation(context, arguments);
        }


        // AVMAXG(group_rows[;max_res_rows];data_arrays...)
        public Variant Implementation(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
        {
            var rowArrayAndColumn1 = ResolveIntegerList.Resolve1DVerticalArray(context, arguments.PopArg());
            if (rowArrayAndColumn1 == null)
            {
                return RuntimeValueProxy.RuntimeErrorInvalidValue;
            }

            var maxRows = 0;
            // After the group list is popped, Arg0 is the next argument. If it resolves to an
            // integer, it is the result row count and is consumed. Otherwise it stays for the data
            // columns, and the count falls back to the largest group number, or 0 for an empty
            // list.
            var maxRowsFromArguments = ValueResolver.ResolveInt(context, arguments.Arg0);
            if (maxRowsFromArguments != null)
            {
                maxRows = maxRowsFromArguments.Value;
                arguments.PopArg();
            }
            else if (rowArrayAndColumn1.Count > 0)
            {
                maxRows = rowArrayAndColumn1.Max();
            }

            var matchedRows = ResolveArraysWithColumnsVisitor.Resolve(context, arguments, true).Flatten();
            if (matchedRows == null)
            {
                return RuntimeValueProxy.RuntimeErrorInvalidValue;
            }

            var numMatchArrays = matchedRows.Count;

            // Eseguo calcoli per colonna
            var columnValues = new double[maxRows * numMatchArrays];
            // Cells are stored row-major with one row per group. columnSet marks the cells that
            // received a value, and cells never set stay 0.
            var columnSet = new bool[maxRows * numMatchArrays];

            var colNum = 0;
            foreach (var matchedRow in matchedRows)
            {
                var numRows = matchedRow.Array.NumRows;
                // A data column may be shorter than the group list but not longer, since row i
                // takes its group from list item i.
                if (numRows > rowArrayAndColumn1.Count)
                {
                    return RuntimeValueProxy.RuntimeErrorInvalidValue;
                }

                for (var rowNum = 1; rowNum <= numRows; rowNum++)
                {
                    var score = rowArrayAndColumn1[rowNum - 1];
                    // Rows whose group lies outside 1..maxRows are skipped without resolving their
                    // value, so non-numeric values there cause no error.
                    if (score >= 1 && score <= maxRows)
                    {
                        var val = matchedRow.Array.GetItem(rowNum, matchedRow.ColumnNumber);
                        var dbl = ResolveDoubleVisitor.Resolve(context, val);

                        if (dbl != null)
                        {
                            // Example: with 3 data columns, group 2 in the second column (colNum
                            // 1) lands at index 1*3+1 = 4.
                            var resultIndex = (score - 1) * numMatchArrays + colNum;

                            // The first value for a cell is taken as is, so all-negative groups
                            // keep their true maximum; later values replace it only when larger.
                            if (columnSet[resultIndex] == false)
                            {
                                columnSet[resultIndex] = true;
                                columnValues[resultIndex] = dbl.Value;
                            }
                            else
                            {
                                if (dbl.Value > columnValues[resultIndex])
                                {
                                    columnValues[resultIndex] = dbl.Value;
                                }
                            }
                        }
                        else
                        {
                            // A value in a counted row that does not resolve to a number
                            // invalidates the whole result.
                            return RuntimeValueProxy.RuntimeErrorInvalidValue;
                        }
                    }
                }
                colNum++;
            }

            var result = new CalcValueArray(maxRows, numMatchArrays, columnValues.Select(RuntimeValueProxy.Create).ToList(), string.Empty);

            foreach (var item in matchedRows.WithIndex(1))
            {
                result.SetColumnName(item.Key, item.Value.ColumnName);
            }

            return RuntimeValueProxy.Proxy.CreateValue(result);
        }
    }
    #endregion
}
