/*
 * Returns the arctangent in radians of one double through CurryDoubleUnary, e.g. 1 gives π/4 ≈
 * 0.7854.
 */
using System;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.FunctionSupport.Currying;
using Sollavo.Runtime.Calculation.Values;

namespace Sollavo.Runtime.Calculation.Functions
{
    [FunctionMetadata(18)]
    public class RuntimeFunctionAtan : CurryDoubleUnary, IRuntimeFunction
    {
        public RuntimeFunctionAtan() : base(Implementation) { }

        private static double Implementation(double argnumber)
        {
            var result = Math.Atan(argnumber);
            // Any NaN or infinite result is reported as NaN; a NaN input is the case that produces
            // one.
            if(double.IsNaN(result) || double.IsInfinity(result))
                return double.NaN;
            return result;
        }
    }
}
