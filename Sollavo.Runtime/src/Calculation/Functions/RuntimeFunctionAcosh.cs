/*
 * Computes the inverse hyperbolic cosine through the identity ln(x + sqrt(x² − 1)), wired into
 * CurryDoubleUnary like the other one-argument functions.
 */
using System;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.FunctionSupport.Currying;
using Sollavo.Runtime.Calculation.Values;

namespace Sollavo.Runtime.Calculation.Functions
{
    [FunctionMetadata(233)]
    public class RuntimeFunctionAcosh : CurryDoubleUnary, IRuntimeFunction
    {
        public RuntimeFunctionAcosh() : base(Implementation) { }

        private static double Implementation(double argnumber)
        {
            // Below 1 the square root would take a negative number, so those inputs return NaN; at
            // the boundary, 1 gives ln(1 + 0) = 0.
            if (argnumber < 1)
                return Double.NaN;
            try
            {
                return Math.Log(argnumber + Math.Pow(argnumber*argnumber - 1, 0.5));
            }
            catch (Exception)
            {
                return double.NaN;
            }
        }
    }
}
