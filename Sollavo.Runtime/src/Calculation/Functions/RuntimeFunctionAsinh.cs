/*
 * Computes the inverse hyperbolic sine from ln(|x| + sqrt(x² + 1)) and hands the delegate to
 * CurryDoubleUnary.
 */
using System;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.FunctionSupport.BaseVisitors;
using Sollavo.Runtime.Calculation.FunctionSupport.Currying;
using Sollavo.Runtime.Calculation.Values;

namespace Sollavo.Runtime.Calculation.Functions
{
    [FunctionMetadata(232)]
    public class RuntimeFunctionAsinh : CurryDoubleUnary, IRuntimeFunction
    {
        public RuntimeFunctionAsinh() : base(Implementation) { }

        private static double Implementation(double argnumber)
        {
            // Working on the absolute value and restoring the sign afterwards keeps the result
            // odd, e.g. -2 gives -ln(2 + sqrt 5) ≈ -1.4436.
            var value = Math.Log(Math.Abs(argnumber) + Math.Pow(argnumber*argnumber + 1, 0.5));
            if(argnumber < 0) value = -value;
            // A NaN input, or one so large that x² overflows to infinity, ends here as NaN.
            if(double.IsNaN(value) || double.IsInfinity(value))
                return double.NaN;
            return value;
        }
    }
}
