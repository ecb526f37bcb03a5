/*
 * The row counterpart of RuntimeFunctionXacurcol, built on the CurryArray base with ProcessArg1 as
 * the step for each argument. ProcessArg1 ignores the state. An array with no rows becomes a 0x1
 * DataArray. Otherwise a VerticalRangeArray is built from 1, the row count and the column count,
 * and it takes the source's row associations. ZeroArgResult returns not-implemented inside
 * elementwise array evaluation and invalid value outside it.
 */
using Sollavo.Core.Matrix;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.FunctionSupport.Currying;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.Values.Arrays;

namespace Sollavo.Runtime.Calculation.Functions.Array
{
    // the detailed definition of XACURROW(A) function
    [FunctionMetadata(445)]
    public class RuntimeFunctionXacurrow : CurryArray<IValueArray>, IRuntimeFunction
    {
        public RuntimeFunctionXacurrow()
            : base(ProcessArg1, ZeroArgResult, CurryVisitor<IValueArray>.SimpleReturn)
        { }

        private static Variant ZeroArgResult(IRuntimeFunctionContext context, IValueArray state)
        {
            if (context.InElementwiseArrayEvaluation)
            {
                return RuntimeValueProxy.RuntimeErrorNotImplemented;
            }
            return RuntimeValueProxy.RuntimeErrorInvalidValue;
        }

        private static IValueArray ProcessArg1(IRuntimeFunctionContext context, IValueArray state, IValueArray value)
        {
            if (value.NumRows == 0)
            {
                return new DataArray(0, 1);
            }
            // The arguments are the mirror of the column version: rows come before columns here.
            var row = new VerticalRangeArray(1, value.NumRows, value.NumCols);
            row.SetRowAssociationSource(value.RowAssociations);
            return row;
        }
    }
}
