/*
 * Returns the row count of an array argument through GetNumRows, and 0 when the argument is empty.
 * Other argument kinds go through the base curried handling, with the invalid-value result.
 */
using System;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.FunctionSupport.Currying;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.Values.Arrays;

namespace Sollavo.Runtime.Calculation.Functions.Array
{
    [FunctionMetadata(387)]
    public class RuntimeFunctionArows : CurryArray<int>, IRuntimeFunction
    {
        public RuntimeFunctionArows() :
            base(GetNumRows, CurryResult.InvalidValue<int>, CurryVisitor<int>.SimpleReturn)
        {
        }

        public override CurryState<int> VisitSpecial(IRuntimeFunctionContext context, int state, VariantTypeCode specialType)
        {
            switch (specialType)
            {
                // An empty input counts as zero rows rather than as an error.
                case VariantTypeCode.Empty:
                    return CurryState.SimpleReturn(0);
            }

            return base.VisitSpecial(context, state, specialType);
        }

        private static int GetNumRows(IRuntimeFunctionContext context, int state, IValueArray array)
        {
            return array.NumRows;
        }
    }
}
