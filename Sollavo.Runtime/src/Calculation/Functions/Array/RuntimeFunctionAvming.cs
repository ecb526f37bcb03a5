/*
 * Computes group-wise minimums. The first argument is a vertical list of integers that assigns
 * each data row to a 1-based group. An optional integer gives the number of groups; without it,
 * the largest group index in the list is used. The remaining arguments are flattened into single
 * columns. The result has one row per group and one column per input column, each cell holding the
 * smallest value of that column among the rows in that group. Columns keep their original names.
 */
using System;
using System.Linq;
using Sollavo.Core.Collections;
using Sollavo.Core.Matrix;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.FunctionSupport.BaseVisitors;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.Values.Arrays;

namespace Sollavo.Runtime.Calculation.Functions.Array
{
    [FunctionMetadata(483)]
    public class RuntimeFunctionAvming : IRuntimeFunction
    {
        public Variant Call(IRuntimeFunctionContext context,
            FunctionArguments<Variant> arguments)
        {
            if (arguments.NumArguments < 2 || arguments.NumArguments > 30)
            {
                context.RecordErrorEvent("wrong number of arguments to function AVMING");
                return RuntimeValueProxy.RuntimeErrorInvalidValue;
            }

            return Implementation(context, arguments);
        }

        public Variant Implementation(IRuntimeFunctionContext context,
            FunctionArguments<Variant> arguments)
        {
            // Entry i of this list names the group for data row i. A list that cannot be resolved
            // fails the call.
            var firstRows = 
                ResolveIntegerList.Resolve1DVerticalArray(context, arguments.PopArg());
            if (firstRows == null)
            {
                return RuntimeValueProxy.RuntimeErrorInvalidValue;
            }

            var numArrays = 0;
            // The group count is consumed only when the next argument resolves to an integer;
            // otherwise that argument is left to be read as data.
            var firstDimension = ValueResolver.ResolveInt(context, arguments.Arg0);
            if (firstDimension != null)
            {
                numArrays = firstDimension.Value;
                arguments.PopArg();
            }
            else if (firstRows.Count> 0)
            {
                // An empty group list with no explicit count leaves zero groups, which gives an
                // empty result.
                numArrays = firstRows.Max();
                
            }

            var allArgs = ArrayRuntimeFunctionHelpers.Flatten(
                ResolveArraysWithColumnsVisitor.Resolve(context, arguments, true));
            if (allArgs == null)
            {
                return RuntimeValueProxy.RuntimeErrorInvalidValue;
            }

            var numElements = allArgs.Count;
            // target records whether a cell has received its first value yet. The first value is
            // stored directly, and later ones are stored only if they are smaller.
            var target = new bool[numArrays * numElements];
            var targetData = new double[numArrays * numElements];

            int counter = 0;
            foreach (var arg in allArgs)
            {
                var numRows = arg.Array.NumRows;
                // Every data row needs a group entry, so a column longer than the group list is an
                // error. A shorter column is allowed.
                if (numRows > firstRows.Count)
                {
                    return RuntimeValueProxy.RuntimeErrorInvalidValue;
                }

                for (int rowI = 1; rowI <= numRows; rowI++)
                {
                    int whichArray = firstRows[rowI - 1];
                    // Rows whose group index lies outside 1..numArrays are skipped silently.
                    if (whichArray >= 1 && whichArray <= numArrays)
                    {
                        var resolvedRow =
                            ResolveDoubleVisitor.Resolve(context, arg.Array.GetItem(rowI, arg.ColumnNumber));
                        if (resolvedRow != null)
                        {
                            // The cell for group g and column c sits at (g-1)*numElements + c.
                            // Example: with 3 columns, group 2 and column index 1 give index 4.
                            var index = (whichArray - 1) * numElements + counter;
                            if (target[index] == false)
                            { 
                                target[index] = true;
                                targetData[index] = resolvedRow.Value;
                            }
                            else if (resolvedRow.Value < targetData[index])
                            {
                                targetData[index] = resolvedRow.Value; 
                            }
                             
                        }
                        else
                        {
                            // A cell that does not resolve to a number fails the whole call, even
                            // if other rows were valid.
                            return RuntimeValueProxy.RuntimeErrorInvalidValue;
                        }
                    }
                    
                }

                counter++;
            }

            // Groups that received no rows keep the default 0 in targetData.
            var result = new CalcValueArray(numArrays, numElements,
                targetData.Select(RuntimeValueProxy.Create).ToList());

            foreach (var indexed in allArgs.WithIndex(1))
            {
                result.SetColumnName(indexed.Key, indexed.Value.ColumnName);
            }

            return RuntimeValueProxy.Proxy.CreateValue(result);
        }
    }
}
