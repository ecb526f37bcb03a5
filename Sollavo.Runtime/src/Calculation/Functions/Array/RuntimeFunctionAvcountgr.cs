/*
 * Does the same grouped counting as AVCOUNTG, except that the number of groups is the row count of
 * a required second array argument instead of an optional integer. The first argument gives the
 * group number for each row, and the remaining arguments are flattened into columns. Each cell
 * that resolves to a double adds one to its group's count for that column.
 */
using Sollavo.Core.Matrix;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.FunctionSupport.BaseVisitors;
using Sollavo.Runtime.Calculation.Functions.Array;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.Values.Arrays;

namespace Sollavo.Runtime.Calculation.Functions.Array
{
    using System.Linq;

    [FunctionMetadata(530)]
    public class RuntimeFunctionAvcountgr : IRuntimeFunction
    {
        public Variant Call(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
        {
            if (arguments.NumArguments >= 2 && arguments.NumArguments <= 30)
            {
                return this.Implementation(context, arguments);
            }

            context.RecordErrorEvent("wrong number of arguments to function AVCOUNTGR");
            return RuntimeValueProxy.RuntimeErrorInvalidValue;
        }

        public Variant Implementation(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
        {
            var rIndex = ResolveIntegerList.Resolve1DVerticalArray(context, arguments.PopArg());
            if (rIndex == null)
            {
                return RuntimeValueProxy.RuntimeErrorInvalidValue;
            }

            // Only this array's row count is used, and its cells are never read.
            var arrGroup = ResolveArrayVisitor.Resolve(context, arguments.PopArg());
            if (arrGroup == null)
            {
                return RuntimeValueProxy.RuntimeErrorInvalidValue;
            }

            var groupSize = arrGroup.NumRows;

            var flatRX = ArrayRuntimeFunctionHelpers.Flatten(ResolveArraysWithColumnsVisitor.Resolve(context, arguments, true));
            if (flatRX == null)
            {
                return RuntimeValueProxy.RuntimeErrorInvalidValue;
            }

            var numRx = flatRX.Count;
            var result = new int[groupSize * numRx];

            var rxIndex = 0;
            foreach (var rx in flatRX)
            {
                var numRow = rx.Array.NumRows;
                // The call fails if any data column has more rows than the index list.
                if (numRow > rIndex.Count)
                {
                    return RuntimeValueProxy.RuntimeErrorInvalidValue;
                }

                for (var rowNum = 1; rowNum <= numRow; rowNum++)
                {
                    var r = rIndex[rowNum - 1];
                    // Rows whose group number falls outside 1..groupSize are left out of every
                    // count.
                    if (r >= 1 && r <= groupSize && RuntimeFunctionAvcountg.ResolveCountVisitor.ResolveForCount(context, rx.Array.GetItem(rowNum, rx.ColumnNumber)))
                    {
                        // For example, with 3 columns, group 2 and the first column give (2-1)*3+0
                        // = 3.
                        result[(r - 1) * numRx + rxIndex]++;
                    }
                }

                rxIndex++;
            }

            var array = new CalcValueArray(groupSize, numRx, result.Select(RuntimeValueProxy.Create).ToList());
            // Column names are set with 1-based numbers in the same order as the counted columns.
            foreach (var kvp in flatRX.WithIndex(1))
            {
                array.SetColumnName(kvp.Key, kvp.Value.ColumnName);
            }

            return RuntimeValueProxy.Proxy.CreateValue(array);
        }
    }
}
