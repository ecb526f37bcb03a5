/*
 * Two-argument arctangent: CurryDoubleBinary supplies x then y, and Implementation swaps them into
 * Math.Atan2(y, x), so (1, 1) gives π/4.
 */
using System;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.FunctionSupport.Currying;
using Sollavo.Runtime.Calculation.Values;

namespace Sollavo.Runtime.Calculation.Functions
{
    [FunctionMetadata(97)]
    public class RuntimeFunctionAtan2 : CurryDoubleBinary, IRuntimeFunction
    {
        public RuntimeFunctionAtan2() : base(Implementation) { }

        private static double Implementation(double argx, double argy)
        {
	        // When both coordinates are zero, positive infinity is returned instead of calling
	        // Math.Atan2.
	        if(argx == 0 && argy == 0)
	            return double.PositiveInfinity;
			return Math.Atan2(argy, argx);
        }
    }
}
