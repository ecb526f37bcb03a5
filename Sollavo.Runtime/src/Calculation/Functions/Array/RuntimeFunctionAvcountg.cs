/*
 * Counts, for each column of the trailing array arguments, how many rows fall into each group. The
 * first argument gives the group number for each row. If the next argument resolves to an integer
 * it is the number of groups; otherwise the number of groups is the largest group number. Only
 * cells that ResolveCountVisitor resolves to a double are counted. The counts come back as a
 * groups-by-columns array that carries the source column names.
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
    using System;
    using System.Linq;

    // for each column in rxxx, returns count of values in group
    // rIndex, [groupSize], rxxx
    [FunctionMetadata(485)]
    public class RuntimeFunctionAvcountg : IRuntimeFunction
    {
        /// <summary>
        /// A cell counts when ResolveDoubleVisitor yields a value, while empty and other special
        /// cells give null instead of an error. AVCOUNTGR also uses this class.
        /// </summary>
        public class ResolveCountVisitor : ResolveDoubleVisitor
        {
            public static ResolveCountVisitor CountVisitor = new ResolveCountVisitor();

            public static bool ResolveForCount(IRuntimeValueContext context, Variant value)
            {
                return value.Accept(context, CountVisitor).HasValue;
            }

            public override double? VisitSpecial(IRuntimeValueContext context, VariantTypeCode specialType)
            {
                // don't error on empty, no value.
                return null;
            }
        }

        public Variant Call(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
        {
            if (arguments.NumArguments >= 2 && arguments.NumArguments <= 30)
            {
                return this.Implementation(context, arguments);
            }
            else
            {
                context.RecordErrorEvent("wrong number of arguments to function AVCOUNTG", System.Array.Empty<object>());
                return RuntimeValueProxy.RuntimeErrorInvalidValue;
            }
        }

        public Variant Implementation(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
        {
            var rIndex = ResolveIntegerList.Resolve1DVerticalArray(context, arguments.PopArg());
            if (rIndex == null)
            {
                return RuntimeValueProxy.RuntimeErrorInvalidValue;
            }

            int groupSize;
            // Arg0 is only popped once it resolves to an integer, so a non-integer second argument
            // stays in place and is read as the first data array.
            var arg0Int = ValueResolver.ResolveInt(context, arguments.Arg0);
            if (arg0Int.HasValue)
            {
                groupSize = arg0Int.Value;
                arguments.PopArg();
            }
            else if (rIndex.Count > 0)
            {
                // For example, rIndex {1, 3, 2} with no size gives groupSize 3.
                groupSize = rIndex.Max();
            }
            else
            {
                // An empty index list and no size give zero groups, so the result has no rows.
                groupSize = 0;
            }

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
                // Every row of a data column needs a group number, so an index list shorter than a
                // column fails the call; a longer one is allowed.
                if (numRow > rIndex.Count)
                {
                    return RuntimeValueProxy.RuntimeErrorInvalidValue;
                }

                for (var rowNum = 1; rowNum <= numRow; rowNum++)
                {
                    var r = rIndex[rowNum - 1];
                    // A row is skipped if its group number is outside 1..groupSize or its cell
                    // doesn't resolve to a double.
                    if (r >= 1 && r <= groupSize && ResolveCountVisitor.ResolveForCount(context, rx.Array.GetItem(rowNum, rx.ColumnNumber)))
                    {
                        // Each group owns a block of numRx counts. For example, with 2 columns,
                        // group 3 and the second column give (3-1)*2+1 = 5.
                        result[(r - 1) * numRx + rxIndex]++;
                    }
                }

                rxIndex++;
            }

            var array = new CalcValueArray(groupSize, numRx, result.Select(RuntimeValueProxy.Create).ToList());
            // Column numbers are 1-based and follow the same order in which the flattened columns
            // were counted.
            foreach (var kvp in flatRX.WithIndex(1))
            {
                array.SetColumnName(kvp.Key, kvp.Value.ColumnName);
            }

            return RuntimeValueProxy.Proxy.CreateValue(array);
        }
    }
}
