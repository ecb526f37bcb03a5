/*
 * Sums every column of the array arguments into buckets chosen by group number, giving one output
 * row per group and one column per input column. The first argument is a vertical list of
 * integers, where entry i gives the group of row i. An optional integer next sets the number of
 * groups; otherwise the largest group number is used. The remaining arguments are split into
 * single columns by Flatten. The result is a numGroup by nCols array that keeps each source
 * column's name.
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
    // Function : AVSUMG
    // Category : Array
    // Comment  : Sum each element rows group by groupnumbers
    // ID       : 475
    // Code     : C12
    // Detail   : 
    // ============================================================================
    [FunctionMetadata(475)]
    public class RuntimeFunctionAvsumg : IRuntimeFunction
    {
        public Variant Call(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
        {
            if (arguments.NumArguments < 2 || arguments.NumArguments > 30)
            {
                context.RecordErrorEvent(@"wrong number of arguments to function AVSUMG");
                return RuntimeValueProxy.RuntimeErrorInvalidValue;
            }

            return Implementation(context, arguments);
        }

        public Variant Implementation(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
        {
            // Taken first, so any later PopArg works on the arguments that follow the group list.
            var groups = ResolveIntegerList.Resolve1DVerticalArray(context, arguments.PopArg());
            if (groups == null)
            {
                return RuntimeValueProxy.RuntimeErrorInvalidValue;
            }

            var numGroup = 0;
            var hasGroup = ValueResolver.ResolveInt(context, arguments.Arg0);
            if (hasGroup != null)
            {
                numGroup = hasGroup.Value;
                // The count is consumed only when it resolves to an integer. Otherwise that
                // argument stays in place as the first array.
                arguments.PopArg();
            }
            else if(groups.Count > 0)
            {
                // With no explicit count, the highest group number sets the row count. Groups 1, 3
                // and 3, for example, give 3 rows, and row 2 stays 0. An empty group list with no
                // count gives 0 rows.
                numGroup = groups.Max();
            }
            // get the array arguments
            var rows = ResolveArraysWithColumnsVisitor.Resolve(context, arguments, true);

            var colSingleCol = ArrayRuntimeFunctionHelpers.Flatten(rows);
            if (colSingleCol == null)
            {
                return RuntimeValueProxy.RuntimeErrorInvalidValue;
            }

            var nCols = colSingleCol.Count;
            // Row-major storage: group g and column position c map to (g - 1) * nCols + c.
            var final = new double[numGroup * nCols];


            var index = 0;
            foreach (var col in colSingleCol)
            {
                var numrows = col.Array.NumRows;
                // A column with more rows than there are group entries is an error. Shorter
                // columns are fine and contribute only their own rows.
                if (numrows > groups.Count)
                {
                    return RuntimeValueProxy.RuntimeErrorInvalidValue;
                }
                for (var i = 1; i <= numrows; ++i)
                {
                    var group = groups[i-1];
                    // Group numbers outside 1..numGroup are ignored, so an explicit count smaller
                    // than the largest group drops the higher groups.
                    if (group < 1 || group > numGroup) continue;
                    var elem = ResolveDoubleVisitor.Resolve(context, col.Array.GetItem(i, col.ColumnNumber));
                    if (elem == null) continue;
                    // Example: with nCols = 3, a value in group 2 of the third column (c = 2) goes
                    // to slot 1 * 3 + 2 = 5.
                    final[(group - 1) * nCols + index] += elem.Value;
                }
                ++index;
            }
            var result = new CalcValueArray(numGroup, nCols, final.Select(RuntimeValueProxy.Create).ToList());
            // WithIndex(1) pairs each column with its 1-based output position, so each source
            // column name lands on the matching result column.
            foreach (var col in colSingleCol.WithIndex(1))
            {
                result.SetColumnName(col.Key, col.Value.ColumnName);
            }
            
            return RuntimeValueProxy.Proxy.CreateValue(result);
        }
    }
}
