/*
 * Returns the input array's rows reordered by one or more key columns, as a row-selecting view
 * over the original array. Call accepts 1 to 30 arguments and passes them to Implementation.
 * Implementation turns the first argument into an array: empty input gives a sticky empty and a
 * non-array gives an invalid-value error. Any further arguments become the sort-key columns, and
 * column 1 is used when there are none. The sorted row list is pruned by RemoveSortedNulls when
 * the criteria helper sets hasEmpty, and is then wrapped in ArrayViewSelectRows.
 */
using System;
using System.Collections.Generic;
using Sollavo.Core.Matrix;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.FunctionSupport.BaseVisitors;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.Values.Arrays;


namespace Sollavo.Runtime.Calculation.Functions.Array
{
    // ============================================================================
    // Function : AVSORT
    // Category : Array
    // Comment  : Sorted and scaled rows as an array
    // ID       : 442
    // Code     : C9
    // Detail   : 
    // ============================================================================
    [FunctionMetadata(442)]
    public class RuntimeFunctionAvsort : IRuntimeFunction
    {
        public Variant Call(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
        {
            if (arguments.NumArguments < 1 || arguments.NumArguments > 30)
            {
                context.RecordErrorEvent(@"wrong number of arguments to function AVSORT");
                return RuntimeValueProxy.RuntimeErrorInvalidValue;
            }

            return Implementation(context, arguments);
        }

        public Variant Implementation(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
        {
            var errored = false;
            var isEmpty = false;
            // isEmpty is checked before the null test, so an empty input returns a sticky empty
            // instead of an error.
            var arrayVisitor = ResolveArrayOrEmptyVisitor.Resolve(context, arguments.Arg0, out isEmpty);
            if (isEmpty)
            {
                return RuntimeValueProxy.StickyEmpty;
            }

            if (arrayVisitor == null)
            {
                return RuntimeValueProxy.RuntimeErrorInvalidValue;
            }

            var hasEmpty = false;
            IList<int> idxCols;
            if (arguments.NumArguments > 1)
            {
                // Drops the array argument, already read through Arg0, so that
                // GetSortCriteriaColumns sees only the sort criteria.
                arguments.PopArg();
                // The helper can set hasEmpty, which later triggers null removal. It can also set
                // errored, which makes the call return an invalid value.
                idxCols = ArrayRuntimeFunctionHelpers.GetSortCriteriaColumns(arrayVisitor, context, arguments, ref hasEmpty, ref errored);
            }
            else
            {
                // Columns are numbered from 1, so with no criteria the rows are ordered by the
                // first column.
                idxCols = new List<int> { 1 };
            }


            if (!errored)
            {
                var indices = new List<int>();
                // The bounds are zero-based and cover every row. indices starts empty and holds
                // the sorted row order when the call returns.
                ArrayRuntimeFunctionHelpers.QuickSortRows(context, arrayVisitor, 0, arrayVisitor.NumRows - 1, idxCols, indices);

                if (hasEmpty)
                {
                    // Runs only after sorting, because it filters the already ordered list in
                    // place.
                    ArrayRuntimeFunctionHelpers.RemoveSortedNulls(context, arrayVisitor, idxCols, indices);
                }

                var result = new ArrayViewSelectRows(arrayVisitor, indices, false);
                return RuntimeValueProxy.Proxy.CreateValue(result);
            }
            return RuntimeValueProxy.RuntimeErrorInvalidValue;
        }
    }
}
