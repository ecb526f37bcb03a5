/*
 * Maps an array argument to a HorizontalRangeArray sized from its columns and rows, through the
 * CurryArray base with ProcessArg1 as the per-argument step. ProcessArg1 ignores the incoming
 * state. An array with no columns becomes an empty 0x0 DataArray. Otherwise the range is created
 * from 1, the column count and the row count, and the source's row associations are attached.
 * ZeroArgResult gives the not-implemented error during elementwise array evaluation and invalid
 * value elsewhere.
 */
using Sollavo.Core.Matrix;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.FunctionSupport.Currying;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.Values.Arrays;

namespace Sollavo.Runtime.Calculation.Functions.Array
{
    // the detailed definition of XACURCOL(A) function
    [FunctionMetadata(444)]
    public class RuntimeFunctionXacurcol : CurryArray<IValueArray>, IRuntimeFunction
    {
        public RuntimeFunctionXacurcol()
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
            // Zero columns give a 0x0 array here, while RuntimeFunctionXacurrow returns a 0x1
            // array for zero rows.
            if (value.NumCols == 0)
            {
                return new DataArray(0, 0);
            }
            var column = new HorizontalRangeArray(1, value.NumCols, value.NumRows);
            column.SetRowAssociationSource(value.RowAssociations);
            return column;
        }
    }
}
