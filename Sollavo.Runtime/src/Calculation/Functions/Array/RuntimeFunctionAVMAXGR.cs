/*
 * Computes the largest numeric value per group for each data column, with groups given by a
 * vertical list of group numbers. The number of result rows is the row count of the second
 * argument's array, not a count argument or the largest group. The result has one row per group
 * and one column per data column, named after the source columns.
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
    #region RuntimeFunctionAvmaxgr.cs

    #region AVMAXGR

    [FunctionMetadata(529)]
    public class RuntimeFunctionAvmaxgr : IRuntimeFunction
    {
		public Variant Call(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
        {
            if (arguments.NumArguments < 2 || arguments.NumArguments > 30)
            {
                context.RecordErrorEvent("wrong number of arguments to function AVMAXGR");
                return RuntimeValueProxy.RuntimeErrorInvalidValue;
            }

            return Implementation(context, arguments);
        }


		// AVMAXGR({2;1;3;4;2;5}; combinaziona-date...)
		public Variant Implementation(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
        {
            var rowArrayAndColumn1 = ResolveIntegerList.Resolve1DVerticalArray(context, arguments.PopArg());
            if (rowArrayAndColumn1 == null)
            {
                return RuntimeValueProxy.RuntimeErrorInvalidValue;
            }

            // {2;1;3;4;2;5} - Un elemento per intestazione
            var rowArrayAndColumn2 = ResolveArrayVisitor.Resolve(context, arguments.PopArg());
            if (rowArrayAndColumn2 == null)
            {
                return RuntimeValueProxy.RuntimeErrorInvalidValue;
            }

            var matchedRows = ResolveArraysWithColumnsVisitor.Resolve(context, arguments, true).Flatten();
            if (matchedRows == null)
            {
                return RuntimeValueProxy.RuntimeErrorInvalidValue;
            }

            // The second array only fixes the result's row count; its contents are not read.
            var numRows = rowArrayAndColumn2.NumRows;
            var numMatchedArrays = matchedRows.Count;

            // Eseguo calcoli per colonna
            var columnSet = new bool[numRows * numMatchedArrays];
            // Cells are laid out row-major at index (group-1)*columns+column. columnSet tells a
            // cell's first value from later ones, and cells never filled remain 0.
            var columnValues = new double[numRows * numMatchedArrays];

            var colNum = 0;
            foreach (var matchedRow in matchedRows)
            {
                var maxNumRows = matchedRow.Array.NumRows;

                // A data column longer than the group list would have rows without a group, so the
                // call is invalid.
                if (maxNumRows > rowArrayAndColumn1.Count)
                {
                    return RuntimeValueProxy.RuntimeErrorInvalidValue;
                }

                for (var rowNum = 1; rowNum <= maxNumRows; rowNum++)
                {
                    var resultRowNum = rowArrayAndColumn1[rowNum - 1];
                    // Group numbers outside 1..numRows drop that row without resolving its value.
                    // Example: groups {2;1;3;4;2;5} against a 4-row second array skip only row 6,
                    // whose group is 5, while rows 1 and 5 both feed group 2.
                    if (resultRowNum >= 1 && resultRowNum <= numRows)
                    {
                        var val = matchedRow.Array.GetItem(rowNum, matchedRow.ColumnNumber);
                        var dbl = ResolveDoubleVisitor.Resolve(context, val);

                        if (dbl != null)
                        {
                            var resultIndex = (resultRowNum - 1) * numMatchedArrays + colNum;

                            // The first value is stored as is, so all-negative groups keep their
                            // true maximum; later values win only when larger.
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
                            // Any non-numeric value in a counted row makes the whole call invalid.
                            return RuntimeValueProxy.RuntimeErrorInvalidValue;
                        }
                    }
                }
                colNum++;
            }

            var result = new CalcValueArray(numRows, numMatchedArrays, columnValues.Select(RuntimeValueProxy.Create).ToList(), string.Empty);

            foreach (var item in matchedRows.WithIndex(1))
            {
                result.SetColumnName(item.Key, item.Value.ColumnName);
            }

            return RuntimeValueProxy.Proxy.CreateValue(result);
        }
	}

    #endregion

    #endregion
}
