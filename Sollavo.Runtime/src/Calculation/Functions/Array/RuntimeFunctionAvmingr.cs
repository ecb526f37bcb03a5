/*
 * Computes group-wise minimums in the same way as AVMING, except the number of groups is required.
 * The first argument lists a 1-based group index for each data row. The second argument must be an
 * array, and its row count sets the number of groups. The remaining arguments are flattened into
 * columns. The result has one row per group and one column per input column, holding each column's
 * minimum within each group, with the original column names.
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
    [FunctionMetadata(528)]
    public class RuntimeFunctionAvmingr : IRuntimeFunction
    {
        public Variant Call(IRuntimeFunctionContext context,
            FunctionArguments<Variant> arguments)
        {
            if (arguments.NumArguments < 2 || arguments.NumArguments > 30)
            {
                context.RecordErrorEvent("wrong number of arguments to function AVMINGR");
                return RuntimeValueProxy.RuntimeErrorInvalidValue;
            }

            return Implementation(context, arguments);
        }

        public Variant Implementation(IRuntimeFunctionContext context,
            FunctionArguments<Variant> arguments)
        {
            var firstRows = 
                ResolveIntegerList.Resolve1DVerticalArray(context, arguments.PopArg());
            if (firstRows == null)
            {
                return RuntimeValueProxy.RuntimeErrorInvalidValue;
            }

            // Only the row count of the second argument is used, not its contents. A value that is
            // not an array fails the call.
            var numArrays = ResolveArrayVisitor.Resolve(context, arguments.PopArg())?.NumRows;
            if (numArrays == null)
            {
                return RuntimeValueProxy.RuntimeErrorInvalidValue;
            }

            var allArgs = ArrayRuntimeFunctionHelpers.Flatten(
                ResolveArraysWithColumnsVisitor.Resolve(context, arguments, true));
            if (allArgs == null)
            {
                return RuntimeValueProxy.RuntimeErrorInvalidValue;
            }

            // The buffers are sized groups × columns. target marks cells that have already taken
            // their first value.
            var numElements = allArgs.Count;
            var target = new bool[numArrays.Value * numElements];
            var targetData = new double[numArrays.Value * numElements];

            int counter = 0;
            foreach (var arg in allArgs)
            {
                var numRows = arg.Array.NumRows;
                // A column with more rows than the group list has entries cannot be assigned and
                // fails the call.
                if (numRows > firstRows.Count)
                {
                    return RuntimeValueProxy.RuntimeErrorInvalidValue;
                }

                for (int rowI = 1; rowI <= numRows; rowI++)
                {
                    int whichArray = firstRows[rowI - 1];
                    // Comparing with the nullable count is safe here, because null was rejected
                    // above. Group indices outside 1..numArrays are ignored.
                    if (whichArray >= 1 && whichArray <= numArrays)
                    {
                        var resolvedRow =
                            ResolveDoubleVisitor.Resolve(context, arg.Array.GetItem(rowI, arg.ColumnNumber));
                        if (resolvedRow != null)
                        {
                            // Example: with 4 columns, group 3 and column index 2 map to slot
                            // (3-1)*4+2 = 10.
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
                            // Any cell that does not resolve to a number aborts the call with an
                            // invalid-value error.
                            return RuntimeValueProxy.RuntimeErrorInvalidValue;
                        }
                    }
                    
                }

                counter++;
            }

            // Groups that no row mapped to are left as 0.
            var result = new CalcValueArray(numArrays.Value, numElements,
                targetData.Select(RuntimeValueProxy.Create).ToList());

            foreach (var indexed in allArgs.WithIndex(1))
            {
                result.SetColumnName(indexed.Key, indexed.Value.ColumnName);
            }

            return RuntimeValueProxy.Proxy.CreateValue(result);
        }
    }
}
