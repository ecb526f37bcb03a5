/*
 * Adds each value of the array arguments into the output row named by its group number. The second
 * argument fixes how many output rows there are. The first argument is a vertical integer list in
 * which entry i is the target row for input row i. The second argument must resolve to an array,
 * and only its row count is used. The remaining arguments are flattened into single columns. The
 * result is a numRowInArray by nCols array that keeps each source column's name.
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
    // Function : AVSUMGR
    // Category : Array
    // Comment  : Sum each row group by groupnumbers
    // ID       : 526
    // Code     : C12
    // Detail   : 
    // ============================================================================
    [FunctionMetadata(526)]
    public class RuntimeFunctionAvsumgr : IRuntimeFunction
    {
        public Variant Call(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
        {
            if (arguments.NumArguments < 2 || arguments.NumArguments > 30)
            {
                context.RecordErrorEvent(@"wrong number of arguments to function AVSUMGR");
                return RuntimeValueProxy.RuntimeErrorInvalidValue;
            }

            return Implementation(context, arguments);
        }

        public Variant Implementation(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
        {
            // Popped first, so the next PopArg returns the sizing array and the arguments left
            // over are the data arrays.
            var groups = ResolveIntegerList.Resolve1DVerticalArray(context, arguments.PopArg());
            if (groups == null)
            {
                return RuntimeValueProxy.RuntimeErrorInvalidValue;
            }

            var arrayVariant = arguments.PopArg();
            var arrayVisitor = ResolveArrayVisitor.Resolve(context, arrayVariant);
            if (arrayVisitor == null)
            {
                return RuntimeValueProxy.RuntimeErrorInvalidValue;
            }
            // Only the row count of this array is used, and it fixes the number of output rows.
            // Its values are never summed.
            var numRowInArray = arrayVisitor.NumRows;


            // get the array arguments
            var rows = ResolveArraysWithColumnsVisitor.Resolve(context, arguments, true);

            var colSingleCol = ArrayRuntimeFunctionHelpers.Flatten(rows);
            if (colSingleCol == null)
            {
                return RuntimeValueProxy.RuntimeErrorInvalidValue;
            }

            var nCols = colSingleCol.Count;
            // Row-major storage: target row r and column position c map to (r - 1) * nCols + c.
            var final = new double[numRowInArray * nCols];


            var index = 0;
            foreach (var col in colSingleCol)
            {
                var numrows = col.Array.NumRows;
                // A data column longer than the group list is an error. Shorter columns contribute
                // only their own rows.
                if (numrows > groups.Count)
                {
                    return RuntimeValueProxy.RuntimeErrorInvalidValue;
                }
                for (var i = 1; i <= numrows; ++i)
                {
                    var group = groups[i-1];
                    // Group numbers below 1 or above the sizing array's row count are skipped.
                    // With a 4-row sizing array, for example, group 5 adds nothing.
                    if (group < 1 || group > numRowInArray) continue;
                    var elem = ResolveDoubleVisitor.Resolve(context, col.Array.GetItem(i, col.ColumnNumber));
                    // Values that do not resolve to a number are skipped, so output rows that
                    // receive nothing stay 0.
                    if (elem == null) continue;
                    // Example: with nCols = 2, a value in group 3 of the first column goes to slot
                    // 2 * 2 + 0 = 4.
                    final[(group - 1) * nCols + index] += elem.Value;
                }
                ++index;
            }
            var result = new CalcValueArray(numRowInArray, nCols, final.Select(RuntimeValueProxy.Create).ToList());
            // Output columns are numbered from 1, and each one takes the name of the flattened
            // source column at that position.
            foreach (var col in colSingleCol.WithIndex(1))
            {
                result.SetColumnName(col.Key, col.Value.ColumnName);
            }
            
            return RuntimeValueProxy.Proxy.CreateValue(result);
        }
    }
}
