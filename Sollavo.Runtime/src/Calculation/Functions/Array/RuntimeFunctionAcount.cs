/*
 * Counts the numeric items of an array, either over a whole one-dimensional array or within one
 * chosen column. The base class takes the array as the first argument, and `Arg2Visitor` decides
 * whether a column argument follows. The one-argument path reuses the two-argument path with
 * column -1, which means no column. Items that are array references are followed before the
 * numeric test.
 */
using System;
using System.Collections.Generic;
using Sollavo.Core.Matrix;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.FunctionSupport.BaseVisitors;
using Sollavo.Runtime.Calculation.FunctionSupport.Currying;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.Values.Arrays;

namespace Sollavo.Runtime.Calculation.Functions.Array;

[FunctionMetadata(402)]
public class RuntimeFunctionAcount : CurryArraySpecial<Tuple<IValueArray, int>>,
    IRuntimeFunction
    {
        /// <summary>
        /// -1 tells `TwoArgResult` to count the whole array instead of one column.
        /// </summary>
        private static Variant OneArgResult(IRuntimeFunctionContext context, Tuple<IValueArray, int> state)
        {
            return TwoArgResult(context, Tuple.Create(state.Item1, -1));
        }

        private static Variant TwoArgResult(IRuntimeFunctionContext context, Tuple<IValueArray, int> state)
        {
            // A missing array counts as zero rather than an error.
            if (state.Item1 is null)
            {
                return 0;
            }

            // When the visitor reports the value as an empty or non-array result through the out
            // flag, the count is zero.
            var array = ResolveArrayOrEmptyVisitor.Resolve(context, Variant.Create(state.Item1), out var asArrayByVisitor);

            if (asArrayByVisitor)
            {
                return 0;
            }

            var column = state.Item2;

            IEnumerable<Variant> items;

            if (column == -1)
            {
                // Without a column, a multi-row two-dimensional array is an error. An array with
                // zero rows passes, and its empty item list counts to 0.
                if (!array.Is1D() && array.NumRows > 0)
                {
                    return RuntimeValueProxy.RuntimeErrorInvalidValue;
                }
                items = array.Items;
            }
            else
            {
                // Only the items inside the range of the given column are counted.
                var rangeInColumn = array.Range.ColumnAt(column);
                items = array.ItemsInRange(rangeInColumn);
            }

            var count = 0;

            foreach (var variant in items)
            {
                var item = variant;
                // A reference item is replaced by the value it refers to, so a referenced number
                // is counted like a literal one.
                if (item.AsObject is IValueArrayRef value)
                {
                    item = value.GetDirectlyReferencedValue();
                }

                if (item.IsNumeric)
                {
                    count++;
                }
            }

            return RuntimeValueProxy.Proxy.CreateValue(count);
        }


        /// <summary>
        /// `OneArgResult` handles the case with no column argument, and `TwoArgResult` is the
        /// calculated result once a column is assigned.
        /// </summary>
        private static readonly ICurryingVisitor<Tuple<IValueArray, int>> Arg2Visitor =
            new CurryColumn(OneArgResult,
                CurryVisitor.CalculatedReturn<Tuple<IValueArray, int>>(TwoArgResult));


        public RuntimeFunctionAcount() : base(
            CurryArgument.Assign1Of2,
            CurryResult.InvalidValue,
            Arg2Visitor)
        {
        }
    }
