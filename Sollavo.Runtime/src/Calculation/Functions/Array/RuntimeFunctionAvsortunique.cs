/*
 * Returns one row for each distinct key from an array, in key order, as a row-selecting view over
 * the original array. Call accepts 1 to 30 arguments. Implementation resolves the array, turns
 * every further argument into a key column (column 1 is the default) and passes them to
 * GenerateSortedUniqueIndices. That static method is also used by AVSORTUNIQUEI.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sollavo.Core.Matrix;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.FunctionSupport.BaseVisitors;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.Values.Arrays;

namespace Sollavo.Runtime.Calculation.Functions.Array
{
    // ============================================================================
    // Function : AVSORTUNIQUE
    // Category : Array
    // Comment  : Sorted and scaled rows as an array, keeping only rows with unique key
    // ID       : 374
    // Code     : C8
    // Detail   : 
    // ============================================================================
    [FunctionMetadata(374)]
    public class RuntimeFunctionAvsortunique : IRuntimeFunction
    {
        public Variant Call(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
        {
            if (arguments.NumArguments < 1 || arguments.NumArguments > 30)
            {
                context.RecordErrorEvent(@"wrong number of arguments to function AVSORTUNIQUE");
                return RuntimeValueProxy.RuntimeErrorInvalidValue;
            }

            return Implementation(context, arguments);
        }

        /// <summary>
        /// Returns 1-based row numbers, one per distinct key, sorted by key. Enumerable.OrderBy is
        /// a stable sort, so among rows with equal keys the lowest row number comes first and is
        /// the one kept. Example: keys B, A, B, A in rows 1 to 4 give perm = [2, 4, 1, 3]. The
        /// group numbers are then row 2 = 1, row 4 = 1, row 1 = 2 and row 3 = 2, which gives j = 2
        /// and the result [2, 1].
        /// </summary>
        public static int[] GenerateSortedUniqueIndices(IValueArray array, IEnumerable<int> colIndices,
            IRuntimeFunctionContext context, IRuntimeValueDoubleDispatch<int> comparer)
        {
            var n = array.NumRows;
            if (n == 0)
            {
                // This early exit is needed because the code below reads perm[0] unconditionally.
                return new int[0];
            }

            var rc = new ArrayValueExtensions.ArrayRowComparer(array, colIndices, context, comparer);
            var perm = Enumerable.Range(1, n).OrderBy(k => k, rc).ToArray();

            var idx = new int[n];
            // j counts distinct keys seen so far. Its final value is the number of result rows.
            var j = 1;
            idx[perm[0] - 1] = j;
            
            for (var i = 1; i < n; i++)
            {
                // Rows with equal keys are adjacent after sorting, so comparing each row only with
                // its predecessor is enough to detect a new key.
                if (rc.Compare(perm[i], perm[i - 1]) != 0)
                {
                    j++;
                }
                idx[perm[i] - 1] = j;
            }

            var used = new bool[j];
            var result = new int[j];
            var count = 0;
            for (var i = 0; i < n; i++)
            {
                // idx is indexed by row number minus 1 and holds the group number, which is also
                // 1-based.
                var ij = idx[perm[i] - 1];
                if (!used[ij - 1])
                {
                    used[ij - 1] = true;
                    result[count++] = perm[i];
                }
            }

            return result;
        }

        public Variant Implementation(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
        {
            var numCriteria = arguments.NumArguments - 1;
            // Always holds at least one slot, so the default key column can be stored when no
            // criteria are given.
            var idxCols = new int[Math.Max(numCriteria,1)];
            var isEmpty = false;
            var arrayVisitor = ResolveArrayOrEmptyVisitor.Resolve(context, arguments.Arg0, out isEmpty);
            if (isEmpty) return RuntimeValueProxy.StickyEmpty;
            if (arrayVisitor == null) return RuntimeValueProxy.RuntimeErrorInvalidValue;

            for(var i = 0; i < numCriteria; i++)
            {
                var idxMainCol = ResolveColumnVisitor.ResolveAllowNeg(context, arrayVisitor, arguments.Arg(i + 1));
                // A criterion that resolves to column 0 ends the call with a plain (non-sticky)
                // empty value.
                if (idxMainCol == 0) return RuntimeValueProxy.Empty;
                idxCols[i] = idxMainCol;
            }
            if (numCriteria == 0)
            {
                idxCols[0] = 1;
            }

            var tmp =  GenerateSortedUniqueIndices(arrayVisitor, idxCols, context, SortAndGroupValueComparison.Visitor);
            var final = new ArrayViewSelectRows(arrayVisitor, tmp, false);
            return RuntimeValueProxy.Proxy.CreateValue(final);
        }
    }
}
