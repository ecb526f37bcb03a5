/*
 * Returns the row numbers of the first row for each distinct key, in key order, as a one-column
 * value array. The work is done by RuntimeFunctionAvsortunique.GenerateSortedUniqueIndices.
 * Argument checks, empty and non-array handling, and key-column resolution match AVSORTUNIQUE. The
 * result also carries a row-association source that links each output row to the source row whose
 * number it holds.
 */
using System;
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
    // Function : AVSORTUNIQUEI
    // Category : Array
    // Comment  : Sorted and scaled rows as an array, keeping only rows with unique key, returning the row index
    // ID       : 376
    // Code     : C6a4
    // Detail   : 
    // ============================================================================
    [FunctionMetadata(376)]
    public class RuntimeFunctionAvsortuniquei : IRuntimeFunction
    {
        public Variant Call(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
        {
            if (arguments.NumArguments < 1 || arguments.NumArguments > 30)
            {
                context.RecordErrorEvent(@"wrong number of arguments to function AVSORTUNIQUEI");
                return RuntimeValueProxy.RuntimeErrorInvalidValue;
            }

            return Implementation(context, arguments);
        }

        public Variant Implementation(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
        {
            var numCriteria = arguments.NumArguments - 1;
            // Sized to at least 1 so that the default key column has a slot when only the array is
            // passed.
            var idxCols = new int[Math.Max(numCriteria, 1)];
            var isEmpty = false;
            var arrayVisitor = ResolveArrayOrEmptyVisitor.Resolve(context, arguments.Arg0, out isEmpty);
            if (isEmpty) return RuntimeValueProxy.StickyEmpty;
            if (arrayVisitor == null) return RuntimeValueProxy.RuntimeErrorInvalidValue;

            for (var i = 0; i < numCriteria; i++)
            {
                var idxMainCol = ResolveColumnVisitor.ResolveAllowNeg(context, arrayVisitor, arguments.Arg(i + 1));
                // Column 0 from ResolveAllowNeg stops the call with a plain empty value. No
                // partial result is built.
                if (idxMainCol == 0) return RuntimeValueProxy.Empty;
                idxCols[i] = idxMainCol;
            }

            if (numCriteria == 0)
            {
                idxCols[0] = 1;
            }

            var indexes = RuntimeFunctionAvsortunique.GenerateSortedUniqueIndices(arrayVisitor, idxCols, context, SortAndGroupValueComparison.Visitor);

            // Converts each 1-based row number into a runtime value. These numbers are the visible
            // output.
            var tmp = indexes.Select(RuntimeValueProxy.Create).ToArray();
            var final = new CalcValueArray(tmp, true);


            // Result rows are 1-based, hence indexes[i - 1]. Output row 2, for example, associates
            // with source row indexes[1].
            var result = new MappedRowAssociations(arrayVisitor, (i) => indexes[i - 1], indexes.Count());
            final.SetRowAssociationSource(result);
            return RuntimeValueProxy.Proxy.CreateValue(final);
        }
    }
}
