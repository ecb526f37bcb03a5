/*
 * Sorts an array's rows the same way AVSORT does, but returns the sorted row numbers instead of
 * the rows. The result is a one-column value array. The arguments, the empty and non-array input
 * handling, the default key column 1 and the null pruning after the sort all match AVSORT. The
 * returned array carries a row-association source, so that each of its rows stays linked to the
 * source row whose number it holds.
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
    // Function : AVSORTI
    // Category : Array
    // Comment  : Sorted and scaled rows as an array, with index
    // ID       : 368
    // Code     : C6
    // Detail   : 
    // ============================================================================
    [FunctionMetadata(368)]
    public class RuntimeFunctionAvsorti : IRuntimeFunction
    {
        public Variant Call(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
        {
            if (arguments.NumArguments < 1 || arguments.NumArguments > 30)
            {
                context.RecordErrorEvent(@"wrong number of arguments to function AVSORTI");
                return RuntimeValueProxy.RuntimeErrorInvalidValue;
            }
            return Implementation(context, arguments);
        }

        public Variant Implementation(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
        {
            var errored = false;
            var isEmpty = false;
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
                // Drops the array argument, already read as Arg0, so that only the sort criteria
                // reach GetSortCriteriaColumns.
                arguments.PopArg();
                idxCols = ArrayRuntimeFunctionHelpers.GetSortCriteriaColumns(arrayVisitor, context, arguments, ref hasEmpty, ref errored);
            }
            else
            {
                idxCols = new List<int> { 1 };
            }

            if (!errored)
            {
                var idxCol = new List<int>();
                // Fills idxCol with the sorted row order. The list later becomes both the returned
                // values and the association map.
                ArrayRuntimeFunctionHelpers.QuickSortRows(context, arrayVisitor, 0, arrayVisitor.NumRows - 1, idxCols, idxCol);

                if (hasEmpty)
                {
                    // Pruning happens before idxCol is turned into values, so the output length
                    // and the association count both reflect the removed rows.
                    ArrayRuntimeFunctionHelpers.RemoveSortedNulls(context, arrayVisitor, idxCols, idxCol);
                }

                // Each int is boxed to object because CreateValuesFromObjects takes objects. The
                // result is a single list of numbers, one per kept row.
                var indices = new CalcValueArray(RuntimeValueProxy.Proxy.CreateValuesFromObjects(VariantConversionErrors.None, idxCol.Cast<object>()).ToList(), true);
                // The association lambda gets a 1-based result row, so row i reads idxCol[i - 1].
                // For example, result row 1 links to the source row stored in idxCol[0].
                var result = new MappedRowAssociations(arrayVisitor, (i) => idxCol[i - 1], idxCol.Count);
                indices.SetRowAssociationSource(result);
                return RuntimeValueProxy.Proxy.CreateValue(indices);

            }
            return RuntimeValueProxy.RuntimeErrorInvalidValue;
        }
    }
}
